/*
 * Places a pickup at a random height above the last placement recorded for its object name in the
 * shared topMosts table, so clones with the same name climb in a chain. Touching the player pushes
 * the player up and respawns the pickup; touching an asteroid plays an explosion and respawns it.
 * Dragging moves it, releasing fades it out before respawn, and falling 6 units under the camera
 * also respawns it.
 */
using System.Collections;
using UnityEngine;

public class FoodController : MonoBehaviour {
	public int sortOrder = 1;
	/// <summary>
	/// Keyed by GameObject name, shared by all instances, and replaced only on restart.
	/// </summary>
	public static Hashtable topMosts = new Hashtable();
	protected float decayTime = 15;
	public float[] minGap = new float[0];
	public float[] maxGap = new float[0];
	public float zoneHeight = 400f;
	public float propulsion;
    public string collisionAnimation = "jump";

	protected bool decaying;
	public float defaultTopMost;
	protected bool gaveEnergy;

    public GameObject fuelPodExplosion;

	// Use this for initialization
	void Start () {
		drawThyself ();
	}
	
	void undecay() {
		decaying = false;
		Color color = GetComponent<SpriteRenderer> ().color;
		color.a = 1f;
		GetComponent<SpriteRenderer> ().color = color;
	}

	public void drawThyself() {
		if (topMosts[name] == null)
		{
			topMosts[name] = defaultTopMost;
		}
		float currentTopMost = (float)topMosts[name];
		gaveEnergy = false;
		undecay ();
		float xSign = (Random.Range (0f, 10f) < 5f)?-1f:1f;
		float x = Random.Range (8.5f, 2f);
		// Picks the gap pair for the current height, capped at the last array index; e.g. topMost
		// 900 with zoneHeight 400 gives 2.25, rounded to 2, so y lies between 900+minGap[2] and
		// 900+maxGap[2].
		int zone = Mathf.RoundToInt(Mathf.Min(currentTopMost / zoneHeight, minGap.Length - 1));
		float min = currentTopMost + minGap [zone];
		float max = currentTopMost + maxGap [zone];
		float y = Random.Range (min, max);
		topMosts[name] = y;
		Vector3 newPos = new Vector3 (x * xSign, y, 0f);
		transform.GetComponent<Transform>().transform.position = newPos;
		GetComponent<SpriteRenderer> ().sortingOrder = sortOrder;
	}
					

	void OnMouseDrag() {
		// gaveEnergy blocks dragging after a collision until the mouse is released.
		if (!gaveEnergy) {
			Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			mousePos.z = 0f;
			transform.position = mousePos;
		}
	}

	void OnMouseUp() {
		gaveEnergy = false;
		decaying = true;
	}

	void OnTriggerEnter2D(Collider2D collider) {
        if (collider.tag == "asteroid") {
            GameObject obj = Instantiate(fuelPodExplosion);
            obj.transform.position = transform.position;
            obj.transform.localPosition = transform.position;
            obj.GetComponent<ParticleSystem>().Play();
            Destroy(obj, obj.GetComponent<ParticleSystem>().main.duration);
            drawThyself();
            gaveEnergy = true;
        } else if (collider.tag == "Player") {
			if (collider.GetComponentInParent<Animator>() != null) {
				collider.attachedRigidbody.AddForce(Vector2.up * propulsion * 3f);
				AudioSource audio = GetComponent<AudioSource>();
				if (audio != null) {
					audio.Play();
				}
                // Falls back to "jump" when unset; only "jump" also sets kidState 1 on the parent
                // Animator.
                if (collisionAnimation == null) {
                    collisionAnimation = "jump";
                }
                collider.GetComponent<Animator>().Play(collisionAnimation);
                if (collisionAnimation.Equals("jump")) {
                    collider.GetComponentInParent<Animator>().SetInteger("kidState", 1);
                }
			}
			drawThyself ();
			gaveEnergy = true;
		}
	}

	// Update is called once per frame
	void Update () {
		if (decaying) {
			Color color = GetComponent<SpriteRenderer> ().color;
			// Alpha falls by 0.02 per frame from 1, so a released pickup respawns after about 51
			// frames.
			if (color.a < 0f) {
				drawThyself();
			} else {
				color.a -= 0.02f;
				GetComponent<SpriteRenderer> ().color = color;
			}
		} else {
			if (transform.position.y < (Camera.main.transform.position.y - 6f)) {
				drawThyself ();
			}
		}
	}

}
