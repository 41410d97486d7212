/*
 * Clears both static placement tables so pickups and scenery restart from their defaults, then
 * reloads the active scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class RestartButtonController : MonoBehaviour {

    public void RestartGame() {
        FoodController.topMosts = new Hashtable();
        ScenicController.topMosts = new Hashtable();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
