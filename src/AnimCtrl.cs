/*
 * Plays sprite-frame animations built on Anim. AnimPlayer holds named Anim instances and ticks
 * each of them against one SpriteRenderer, and its Play stops every other entry before starting
 * the named one. AnimCtrl is a component that wraps a single Anim set up from inspector fields,
 * which Start initialises and Update advances each frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimPlayer 
{
	public Dictionary<string, Anim> anims = new Dictionary<string, Anim>();

	public void Add(string name, Sprite[] s, float duration, TransparentRamp transparentRamp = TransparentRamp.None)
	{
		Anim a = new Anim();
		a.Init(s, duration, transparentRamp);
		// Dictionary.Add throws if the name is already registered.
		anims.Add(name, a);
	}

	public void OnUpdate(SpriteRenderer renderer)
	{
		foreach (Anim a in anims.Values)
		{
			a.OnUpdate(renderer);
		}
	}

	public void Stop(string name)
	{
		// Stop, Play and isPlaying index the dictionary directly, so an unknown name throws
		// KeyNotFoundException.
		anims[name].Stop();	
	}

	public void StopAll()
	{
		foreach (Anim a in anims.Values)
		{
			a.Stop();
		}
	}

	public void Play(string name, int loopTimes = -1, bool showLast = false, float loopInterval = 0)
	{
		foreach (KeyValuePair<string, Anim> a in anims)
		{
			if (a.Key != name)
			{
				a.Value.Stop();
			}
		}
		anims[name].Play(loopTimes, showLast, loopInterval);
	}

	public bool isPlaying(string name)
	{
		return anims[name].isPlay;
	}

	public bool NothingPlaying()
	{
		foreach (Anim a in anims.Values)
		{
			if (a.isPlay)
			{
				return false;
			}
		}
		return true;
	}
}

public class AnimCtrl : MonoBehaviour 
{
	public string animName = string.Empty;
	public float durationTime = 0.5f;
	public float intervalTime;
	public bool autoPlay;
	public Sprite[] sprites;
	public TransparentRamp transparentRamp;
	private SpriteRenderer m_Renderer;

	Anim anim = new Anim();

	void Start() 
	{
		anim.Init(sprites, durationTime, transparentRamp);
		// Reuse an existing SpriteRenderer or add one, so Update always has a renderer to draw
		// into.
		m_Renderer = GetComponent<SpriteRenderer>();
		if (m_Renderer == null)
		{
			m_Renderer = gameObject.AddComponent<SpriteRenderer>();
		}

		if (autoPlay)
		{
			anim.Play(0);
		}
	}

	void Update () 
	{
		anim.OnUpdate(m_Renderer);
	}

	public void PlayAnim(int loopTimes = 0)
	{
		anim.Play(loopTimes);
	}

	public void StopAnim()
	{
		anim.Stop();
	}

	public bool IsPlay()
	{
		return anim.isPlay;
	}
}
