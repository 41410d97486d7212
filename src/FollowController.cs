/*
 * Moves the camera after the player at a fixed offset without ever descending. It fades out the
 * fade canvas over the first frames, darkens the background as the camera climbs, and shifts the
 * mountains by a fraction of the climb for a parallax effect.
 */
using System.Collections;
using UnityEngine;

public class FollowController : MonoBehaviour {
	public GameObject player;
    public Canvas fadeCanvas;

	private Vector3 offset;
	private float r;
	private float g;
	private float b;
	private float startTime;
	/// <summary>
	/// Maps each mountain name to the camera-minus-mountain offset taken at Start; mountains
	/// sharing a name overwrite one entry.
	/// </summary>
	Hashtable startPositions = new Hashtable();

	CrossSceneParams csp = new CrossSceneParams();

	// Use this for initialization
	void Start () {
		fadeCanvas.gameObject.SetActive (true);
		startTime = Time.time;
		offset = transform.position - player.transform.position;
		offset.y -= 4.25f;
		Color color = GetComponent<Camera> ().backgroundColor;
		r = color.r;
		g = color.g;
		b = color.b;
		GameObject[] mountains = GameObject.FindGameObjectsWithTag("mountains");
		foreach (GameObject mountain in mountains) {
			startPositions[mountain.name] = transform.position - mountain.transform.position;
		}

	}

	// Update is called once per frame
	void Update () {
        if (fadeCanvas.GetComponent<CanvasGroup>().alpha > 0.01f)
        {
            float lerpVal = 0.03f;
            // Each frame removes 3% of the remaining alpha; once alpha is at or below 0.01 the
            // canvas is deactivated.
            fadeCanvas.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(fadeCanvas.GetComponent<CanvasGroup>().alpha, 0, lerpVal);
        }
        else {
            fadeCanvas.gameObject.SetActive(false);
        }

		if (Input.GetKeyDown ("p")) {
			PlayerPrefs.DeleteAll ();
			Debug.Log ("Cleared playerPrefs");
		}
		Vector3 newPos = player.transform.position + offset;
		// The camera y only rises, so a falling player leaves the view in place.
		newPos.y = Mathf.Max (newPos.y, transform.position.y);
		transform.position = newPos;

		float altitude;

		// Every channel loses the same amount, reaching 1 at height 2000; at 1000 each channel
		// loses 0.5, floored at 0.
		altitude = Mathf.Min(transform.position.y / 2000f, 1f);
		Color color = GetComponent<Camera> ().backgroundColor;
		color.r = Mathf.Max(r - altitude, 0f);
		color.g = Mathf.Max(g - altitude, 0f);
		color.b = Mathf.Max(b - altitude, 0f);
		GetComponent<Camera> ().backgroundColor = color;
		GameObject[] mountains = GameObject.FindGameObjectsWithTag("mountains");
		foreach (GameObject mountain in mountains) {
			Vector3 mountainPos = mountain.transform.position;
			// Mountains sink by camera y / 30 relative to their starting offset; at camera y 300
			// they sit 10 units lower in view.
			mountainPos.y = transform.position.y - transform.position.y / 30f - ((Vector3)startPositions[mountain.name]).y;
			mountain.transform.position = mountainPos;
		}
	}
}
