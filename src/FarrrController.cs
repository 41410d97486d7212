/*
 * Runs one round for the player's character. Start spawns the pickups, clouds, stars and asteroids
 * and shows the saved high score. Update handles the space-key thrust, keeps the score text at the
 * best height reached, and drives the flame, animation, sound and shadow from the physics state.
 * It also ends the round when the character is low and no snack pickup is in view. youLost and
 * OnBecameInvisible both end the round; youLost deactivates this object, which stops Update, and
 * returns early if the object is already inactive, so a second call does nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FarrrController : MonoBehaviour {
    public GameObject food;
    public GameObject poison;
    public GameObject snack;
    public GameObject smallCloud;
    public GameObject longCloud;
    public GameObject largeCloud;
    public GameObject retryButton;
    public GameObject creditsButton;
    public GameObject star;
    public GameObject planet;
    public GameObject asteroid;
    public GameObject shadow;
    public AudioClip fallSound;

    /// <summary>
    /// Holds only the snack clones spawned in Start; Update scans them to decide whether any pickup
    /// is still within reach.
    /// </summary>
    protected List<GameObject> foods = new List<GameObject>();
    /// <summary>
    /// Read from PlayerPrefs in Start; GetInt yields 0 when no score has been saved yet.
    /// </summary>
    protected int highScore;
    protected Vector3 initialShadowScale;
    /// <summary>
    /// The parent's x at Start; Update snaps the parent back to it when it drifts more than 0.2
    /// units sideways.
    /// </summary>
    protected float centerX;

    // Use this for initialization
    void Start () {
        GetComponentInParent<Animator>().SetInteger("kidState", 0);
        highScore = PlayerPrefs.GetInt("highScore");
        retryButton.SetActive(false);
        creditsButton.SetActive(false);
        // Only the snack clones are kept in a list; the other clones are not referenced again
        // here.
        for (int i = 0; i < 25; i+=1) {
            Instantiate(food);
        }
        for (int i = 0; i < 25; i += 1)
        {
            foods.Add(Instantiate(snack));
        }
        for (int i = 0; i < 15; i += 1) {
            Instantiate(poison);
        }
        for (int i = 0; i < 15; i += 1) {
            Instantiate(smallCloud);
        }
        for (int i = 0; i < 10; i += 1) {
            Instantiate(longCloud);
        }
        for (int i = 0; i < 10; i += 1) {
            Instantiate(largeCloud);
        }
        for (int i = 0; i < 50; i += 1) {
            Instantiate(star);
        }
        for (int i = 0; i < 20; i += 1) {
            Instantiate(asteroid);
        }
        GameObject[] texts = GameObject.FindGameObjectsWithTag("hiScoreText");
        foreach (GameObject text in texts) {
            text.GetComponent<Text>().text = "hi score: " + highScore;
        }
        initialShadowScale = shadow.transform.localScale;

        // Read before any Update runs, so the first drift check compares against the starting
        // column.
        centerX = transform.parent.transform.position.x;
    }
    private void setMessageText(string message)
    {
        GameObject[] texts = GameObject.FindGameObjectsWithTag("messageText");
        foreach (GameObject text in texts)
        {
            text.GetComponent<Text>().text = message;
        }
    }

    /// <summary>
    /// The lost screen appears only when the parent carries an AudioSource; the parent object is
    /// hidden in either case.
    /// </summary>
    void OnBecameInvisible() {
        AudioSource audio = GetComponentInParent<AudioSource>();
        if (audio != null) {
            audio.PlayOneShot(fallSound, 4f);
            youLost("Not bad");
        }
        transform.parent.gameObject.SetActive(false);
    }

    void youLost(string message) {
        // Guards repeat calls: the deactivation below makes any later call, from Update's
        // low-height check or OnBecameInvisible, return here.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        retryButton.SetActive(true);
        creditsButton.SetActive(true);
        transform.gameObject.SetActive(false);
        setMessageText(message);
        // The true argument lets the lookup include inactive objects, which matters because this
        // object was just deactivated.
        GetComponentInParent<Animator>(true).SetInteger("kidState", 0);
        GameObject scoreText = GameObject.FindGameObjectWithTag("scoreText");
        // The score text holds the F2 value written by Update, e.g. "12.60" rounds to 13; text
        // that does not parse throws here, unlike the guarded parse in Update.
        int score = Mathf.RoundToInt(float.Parse(scoreText.GetComponent<Text>().text));
        if (score > highScore) {
            highScore = score;
            setMessageText("New high score! " + highScore);
            PlayerPrefs.SetInt("highScore", highScore);
        GameObject[] texts = GameObject.FindGameObjectsWithTag("hiScoreText");
        foreach (GameObject text in texts) {
            text.GetComponent<Text>().text = "hi score: " + highScore;
        }
        }
    }

	// Update is called once per frame
	void Update () {
        Vector3 pos = transform.position;
        // Below height 1 the round ends unless at least one snack is inside the camera view; y up
        // to 1.05 is allowed, so a snack just above the top edge still counts.
        if (pos.y < 1) {
            bool topOfScreenTargets = false;
            foreach (GameObject food in foods) {
                Vector3 position = Camera.main.WorldToViewportPoint(food.transform.position);
                if (position.x > 0 && position.x <= 1 && position.y > 0 && position.y <= 1.05f) {
                    topOfScreenTargets = true;
                }
            }
            if (!topOfScreenTargets) {
                youLost("try again");
                return;
            }
            
        }
        Vector3 screenPos = transform.parent.transform.position;
        // A sideways drift of more than 0.2 units disables the parent's BoxCollider2D and snaps x
        // back to centerX; the collider is not re-enabled here.
        if (Mathf.Abs(screenPos.x - centerX) > 0.2f)
        {
            Debug.Log ("WHOA!!!!!!!  WAY OFF COURSE!!!  Corrected");
            GetComponentInParent<BoxCollider2D>().enabled = false;
			Vector3 correctionPos = transform.parent.transform.position;
			correctionPos.x = centerX;
			transform.parent.transform.position = correctionPos;
        }
        bool clicked = Input.GetKeyDown("space");
        if (clicked) {
            // Each space press adds one upward force of 2500 to the parent's Rigidbody2D.
            GetComponentInParent<Rigidbody2D>().AddForce(Vector2.up * 500f * 5f);
            AudioSource audio = GetComponent<AudioSource>();
            if (audio != null) {
                audio.Play();
            }
        }
        GameObject[] scoreTexts = GameObject.FindGameObjectsWithTag("scoreText");
        foreach(GameObject scoreText in scoreTexts) {
            float currentScore = 0f;
            try {
                currentScore = float.Parse(scoreText.GetComponent<Text>().text);
            } catch (System.Exception) {
                Debug.Log("Could not parse " + scoreText.GetComponent<Text>().text);
            }
            // Keeps the larger of the shown score and the current height, so the score never
            // drops; a parse failure counts as 0, e.g. a height of 3.456 then shows "3.46".
            scoreText.GetComponent<Text>().text = Mathf.Max(currentScore, transform.position.y).ToString("F2");
        }
        Vector2 velocity = GetComponentInParent<Rigidbody2D>().velocity;
        // Rising faster than 0.1 flickers the flame between 80% and 100% size and sets kidState 1;
        // falling sets 2; anything else, including slow rises up to 0.1, sets 0; both non-rising
        // branches hide the flame and stop the parent's sound.
        if (velocity.y > 0.1f) {
            GameObject.FindGameObjectWithTag("flame").transform.localScale = new Vector3(Random.Range(0.8f, 1f), Random.Range(0.8f, 1f), 1f);
            GetComponentInParent<Animator>().SetInteger("kidState", 1);
            if (!GetComponentInParent<AudioSource>().isPlaying) {
                GetComponentInParent<AudioSource>().Play();
            }
        } else if (GetComponentInParent<Rigidbody2D>().velocity.y < 0) {
            GameObject.FindGameObjectWithTag("flame").transform.localScale = Vector3.zero;
            GetComponentInParent<Animator>().SetInteger("kidState", 2);
            GetComponentInParent<AudioSource>().Stop();
        } else {
            GameObject.FindGameObjectWithTag("flame").transform.localScale = Vector3.zero;
            GetComponentInParent<Animator>().SetInteger("kidState", 0);
            GetComponentInParent<AudioSource>().Stop();
        }
        pos = transform.position;
        // Below height 10 the shadow shrinks linearly, scale = initial × (1 − y/10); at y = 5 it
        // is half size, and at y of 10 or more it keeps the last value set.
        if (pos.y < 10f) {
            Vector3 scale = initialShadowScale;
            scale.x -= transform.position.y / 10 * initialShadowScale.x;
            scale.y -= transform.position.y / 10 * initialShadowScale.y;
            shadow.transform.localScale = scale;
        }
    }
}
