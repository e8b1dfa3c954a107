/*
 * Fades the alpha of a SpriteRenderer's colour, or of a CanvasGroup when no SpriteRenderer is
 * present, back and forth between MinAlpha and MaxAlpha. Start sets the first phase: either full
 * alpha falling, or a random alpha rising. Update then reverses direction every CycleTime seconds
 * of unscaled time, so the blinking continues while the game is paused.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AlphaBlinker : MonoBehaviour 
{
	public float MinAlpha = 0.2f;
	public float MaxAlpha = 1f;
	public float CycleTime = 4;
	public bool randomStartAlpha = false;
	private Color startColor;
	private float curTime = 0;
	private float curDir = 1;
	private float curAlpha = 0;
	private float curAlphaDelta = 0;

	private SpriteRenderer sprite;
	private CanvasGroup group;

	private static System.Random rand = new System.Random ();

	void Start()
	{
		sprite = GetComponent <SpriteRenderer>();
		group = GetComponent<CanvasGroup>();
		if (sprite != null) 
		{
			startColor = sprite.color;
		}

		if (randomStartAlpha) 
		{
			float newAlpha = (float)(rand.NextDouble () * MaxAlpha);
			newAlpha = Mathf.Max (newAlpha, MinAlpha);
			UpdateStartColor (newAlpha);

			// A random start counts as part of a rising phase already under way. With Min 0.2, Max
			// 1, CycleTime 4 and a pick of 0.6, curTime is 0.4 / 0.8 * 4 = 2 s, which is exactly
			// the time needed to climb 0.4 at 0.2 per second.
			float newTime = (MaxAlpha - newAlpha) / (MaxAlpha - MinAlpha) * CycleTime;
			curAlpha = newAlpha;
			curDir = 1;
			curTime = newTime;
			curAlphaDelta = (MaxAlpha - MinAlpha) / CycleTime;
		}
		else 
		{
			StartAlphaCycle ();
		}
	}

	void UpdateStartColor(float alpha)
	{
		startColor.a = alpha;
		if (sprite != null) 
		{
			sprite.color = startColor;
		}
		else if (group != null) 
		{
			group.alpha = startColor.a;
		}
	}

	void OnAlphaUpdate(float alpha)
	{
		UpdateStartColor (alpha);
	}

	void StartAlphaCycle()
	{
		randomStartAlpha = false;
		curAlpha = MaxAlpha;    
		curTime = CycleTime;
		curDir = -1;
		curAlphaDelta = (MaxAlpha - MinAlpha) / CycleTime;
	}

	void Update () 
	{
		curTime -= Time.unscaledDeltaTime;

		if (curTime <= 0) {
			curTime = CycleTime;
			curDir *= -1;
		}
		curAlpha += curDir * curAlphaDelta * Time.unscaledDeltaTime;
		// The clamp keeps alpha in range when a frame overshoots before curTime runs out.
		curAlpha = Mathf.Clamp (curAlpha, MinAlpha, MaxAlpha);

		OnAlphaUpdate (curAlpha);
	}
}
