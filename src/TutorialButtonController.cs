using UnityEngine;

/// <summary>
/// Space advances the tutorial like the step button but does not set tutorialComplete.
/// </summary>
public class TutorialButtonController : MonoBehaviour {

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown("space")) {
            // Needs an active object named exactly "finger" with an Animator.
            GameObject finger = GameObject.Find("finger");
            int step = finger.GetComponent<Animator>().GetInteger("tutorialStep");
            finger.GetComponent<Animator>().SetInteger("tutorialStep", step + 1);
        }
	}
}
