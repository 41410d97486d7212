/*
 * After 3 seconds, fades the title canvas out and the fade canvas in, each by 4% of the remaining
 * gap per frame. After 4.5 seconds it loads the game, or the tutorial until that is marked
 * complete.
 */
using UnityEngine;

public class TitleController : MonoBehaviour {
    public Canvas titleCanvas;
    public Canvas fadeCanvas;

    private float startTime;
    // Use this for initialization
    void Start () {
        startTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
        float lerpVal = 0.04f;
        if (Time.time - startTime > 3) {
            titleCanvas.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(titleCanvas.GetComponent<CanvasGroup>().alpha, 0, lerpVal);
            fadeCanvas.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(fadeCanvas.GetComponent<CanvasGroup>().alpha, 1, lerpVal);
        }

        if (Time.time - startTime > 4.5) {
            // GetInt returns 0 for a missing key, so a first run gets the tutorial.
            if (PlayerPrefs.GetInt("tutorialComplete") == 1)
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("farrr");
            }
            else {
                UnityEngine.SceneManagement.SceneManager.LoadScene("tutorial");
            }
        }
	}
}
