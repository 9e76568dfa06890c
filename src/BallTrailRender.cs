using UnityEngine;

public class BallTrailRender : MonoBehaviour {
	TrailRenderer trail;

	// Use this for initialization
	void Start () {
		trail = gameObject.GetComponent<TrailRenderer> ();
        // Draws the trail on the "Ball" layer at order 2; that layer must exist.
        trail.sortingLayerName = "Ball";
        trail.sortingOrder = 2;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
