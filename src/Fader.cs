/*
 * Update, called each frame, moves a 0-to-1 fade level down after FadeOut or up after FadeIn until
 * it clamps and stops; OnGUI_fade applies it as GUI alpha.
 */
using UnityEngine;

public class Fader
{
	private float fadeDir = 0.0f;
	private float fade = 1.0f;
	
	public float fadeTime = 1.0f;
	
	public Fader (float _fade)
	{
		fade = _fade;
	}
	
	public void FadeIn ()
	{
		fadeDir = 1.0f;
	}
	
	public void FadeOut ()
	{
		fadeDir = -1.0f;
	}
	
	public void Update ()
	{
		if (fadeDir != 0.0f)
		{
			// With fadeTime 2 the level moves 0.5 per second, so a full fade takes two seconds.
			fade += fadeDir * (1.0f/fadeTime) * Time.deltaTime;
			if (fadeDir < 0.0f)
			{
				if (fade < 0.0f)
				{
					fadeDir = 0.0f;
					fade = 0.0f;
				}
			}
			else
			{
				if (fade > 1.0f)
				{
					fadeDir = 0.0f;
					fade = 1.0f;
				}
			}
		}
	}
	
	public void OnGUI_fade ()
	{
		if (fade != 1.0f)
		{
			GUI.color = new Color (1, 1, 1, fade);
		}
	}
	
	public float GetFade ()
	{
		return fade;
	}
	
	public bool IsFading ()
	{
		return (fadeDir != 0);
	}
}
