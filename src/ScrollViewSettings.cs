using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scales the ScrollRect's scroll sensitivity; only WinMultiplier is ever applied here.
/// </summary>
public class ScrollViewSettings : MonoBehaviour {
	public float WinMultiplier = 25;
	public float MacMultiplier = 1;

	// Use this for initialization
	void Start () {
		ScrollRect obj = GetComponent<ScrollRect>();
		obj.scrollSensitivity*=WinMultiplier;
		// The multiplier is applied once, so removing the component keeps a re-enable from
		// compounding the sensitivity.
		Destroy(this); // delete component after update values
	}

}
