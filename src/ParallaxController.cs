using UnityEngine;

public class ParallaxController : MonoBehaviour {
	private Animator parallaxAnimator;

	// Use this for initialization
	void Start () {
		parallaxAnimator = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
		if (parallaxAnimator != null) {
			// Normalized time is clamped just below 1 so the far right edge still lands on the
			// last frame instead of wrapping back to the start.
			parallaxAnimator.Play("Parallax", 0, Mathf.Clamp (Input.mousePosition.x  / Screen.width, 0f, 0.9999999f));
		}
	}

}
