/*
 * Steps through the tutorial using the finger Animator's tutorialStep integer as its only state.
 * stepButton's listener raises the step, and Update reads it every frame to stage the demo
 * pickups, flame, kid tint and explosion and to write the matching message. Past step 5 it loads
 * the game scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TutorialController : MonoBehaviour {
    public GameObject flame;
    public GameObject finger;
    public GameObject food;
    public GameObject snack;
    public GameObject poison;
    public Button stepButton;
    public GameObject kid;
    public GameObject fuelRodExplosion;

    Vector3 foodInitialPos;
    Vector3 snackInitialPos;
    Vector3 poisonInitialPos;

    // Use this for initialization
    void Start () {
        stepButton.onClick.AddListener(NextStep);
        // Starting spots are saved so each step can return the previously shown pickup.
        foodInitialPos = food.transform.position;
        snackInitialPos = snack.transform.position;
        poisonInitialPos = poison.transform.position;


        // The flame starts transparent; step 1 shows it and step 3 hides it.
        Color color = flame.GetComponent<SpriteRenderer>().color;
        color.a = 0;
        flame.GetComponent<SpriteRenderer>().color = color;
    }
	
	// Update is called once per frame
	void Update () {
        string msg = "Propel RocketPack Kid skyward by dragging fuel pods to his suit";
        int step = finger.GetComponent<Animator>().GetInteger("tutorialStep");
        // Step 0 keeps the default message; each later step puts its pickup 0.4 left of and 1
        // above the finger at 0.7 scale and returns the previous one to its start at 0.5.
        if (step == 1) {
            snack.transform.position = finger.transform.position + new Vector3(-0.4f, 1f,0); 
            snack.transform.localScale = new Vector3(.7f,.7f,1f);
                msg = "Orange fuel rods provide a small amount of thrust";
            toggleFlame(true);
        }
        else if (step == 2) {
            snack.transform.position = snackInitialPos;
            snack.transform.localScale = new Vector3(.5f,.5f,1f);
            food.transform.position = finger.transform.position + new Vector3(-0.4f, 1f, 0);
            food.transform.localScale = new Vector3(.7f, .7f, 1f);
            msg = "Green fuel rods provide a large amount of thrust";
        }
        else if (step == 3) {
            food.transform.position = foodInitialPos;
            food.transform.localScale = new Vector3(.5f, .5f, 1f);
            poison.transform.position = finger.transform.position + new Vector3(-0.4f, 1f, 0);
            poison.transform.localScale = new Vector3(.7f, .7f, 1f);
            // Green tint for the poison step; step 4 restores white.
            kid.GetComponent<SpriteRenderer>().color = new Color(0.5f, 1.0f,.5f,1f);
            msg = "Purple fuel rods take away a small amount of thrust.  Avoid these.";
            toggleFlame(false);
        }
        else if (step == 4) {
            poison.transform.position = poisonInitialPos;
            poison.transform.localScale = new Vector3(.5f, .5f, 1f);
            kid.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
            fuelRodExplosion.SetActive(true);
            msg = "Beware!  Asteroids will destroy any fuel rods they encounter.  Avoid these.";
        }
        else if (step == 5) {
            fuelRodExplosion.SetActive(false);
            msg = "That's it.  Good luck!";
        } else if (step > 5) {
            msg = string.Empty;
            // Requested on each frame that the step stays above 5.
            SceneManager.LoadScene("farrr");
        }
        // Only the first object tagged messageText is updated.
        GameObject message = GameObject.FindGameObjectWithTag("messageText");
        message.GetComponent<Text>().text = msg;
    }

    void toggleFlame(bool show) {
        Color color = flame.GetComponent<SpriteRenderer>().color;
        // Changes only alpha, keeping the flame's color.
        color.a = show ? 1 : 0;
        flame.GetComponent<SpriteRenderer>().color = color;
    }

    void NextStep() {
        int step = finger.GetComponent<Animator>().GetInteger("tutorialStep");
        finger.GetComponent<Animator>().SetInteger("tutorialStep", step + 1);
        // Marked complete on the first press, so the title screen skips the tutorial afterwards
        // even if it was left partway.
        PlayerPrefs.SetInt("tutorialComplete", 1);
    }
}
