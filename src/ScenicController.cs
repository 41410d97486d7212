/*
 * Repositions scenery the way FoodController places pickups, but with no interaction. Each object
 * jumps to a random x in −11..11, at a height drawn from the gap arrays above the last placement
 * for its name. It repeats this once it falls 6 units below the camera.
 */
using System.Collections;
using UnityEngine;

public class ScenicController : MonoBehaviour {
	public int sortOrder = 1;
	public static Hashtable topMosts = new Hashtable();
	public float[] minGap = new float[0];
	public float[] maxGap = new float[0];
	public float zoneHeight = 400f;
	public float propulsion;
	public float defaultTopMost;

	// Use this for initialization
	void Start () {
		// Seeds the chain for this name before the first placement; drawThyself casts this entry
		// and needs it set.
		if (topMosts[name] == null)
		{
			topMosts[name] = defaultTopMost;
		}
		drawThyself ();
	}
	
	protected void drawThyself() {
		float currentTopMost = (float)topMosts[name];
		float x = Random.Range (-11f, 11f);
		int zone = Mathf.RoundToInt(Mathf.Min(currentTopMost / zoneHeight, minGap.Length - 1));
		float min = currentTopMost + minGap [zone];
		float max = currentTopMost + maxGap [zone];
		float y = Random.Range (min, max);
		topMosts[name] = y;
		Vector3 newPos = new Vector3 (x, y, 0f);
		transform.GetComponent<Transform>().transform.position = newPos;
		GetComponent<SpriteRenderer> ().sortingOrder = sortOrder;
	}

	// Update is called once per frame
	void Update () {
		if (transform.position.y < (Camera.main.transform.position.y - 6f)) {
			drawThyself ();
		}
	}
}
