using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the ScrollRect velocity from direction buttons while one is held.
/// </summary>
public class MoveImage : MonoBehaviour {

	private RectTransform canvasTransform;
	private ScrollRect selfScroll;

	private Vector2 direction;
	private float speed;

	// Use this for initialization
	void Start () {
		canvasTransform = transform.parent.GetComponent<RectTransform>();
		selfScroll = GetComponent<ScrollRect>();
	}
	
	/// <summary>
	/// Zero direction stops Update from touching the ScrollRect velocity.
	/// </summary>
	public void StopMove() {
		direction = Vector2.zero;
		speed = 0;
		}

	public void LeftMove() {
		direction = Vector2.left;
		speed = 0;
	}

	public void RightMove() {
		direction = Vector2.right;
		speed = 0;
	}

	public void UpMove() {
		direction = Vector2.up;
		speed = 0;
	}

	public void DownMove() {
		direction = Vector2.down;
		speed = 0;
	}

	void Update() {
		if (direction.sqrMagnitude > 0) {
			// Speed grows more negative by 10 each frame down to -100, so velocity points
			// opposite to direction and is bounded at 100.
			speed-=10;
			speed = Mathf.Max(speed, -100);
			selfScroll.velocity = speed * direction;
		}
	}

}
