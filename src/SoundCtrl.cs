/*
 * Plays the game's sound effects and background music from one globally reachable component. Awake
 * publishes the component through the static instance and applies the saved mute setting. Each
 * Play method fires a one-shot clip on the shared effect source, some at a scaled volume. Mute and
 * PlayBGM drive both sources.
 */
using UnityEngine;
using System;

public class SoundCtrl : MonoBehaviour {

	public AudioSource effectAudioSource;
	public AudioSource bgm;
	
	public AudioClip click;
	public AudioClip wrong;
	public AudioClip right;
	
	public AudioClip die;
	public AudioClip win;
	public AudioClip lose;
	
	public AudioClip shot;
	public AudioClip exp;
	
	public AudioClip pingpong;	
	public AudioClip enemyDie;
	public AudioClip enemyHurt;
	public AudioClip enemyHurt2;
	public AudioClip tap;
	public AudioClip squish;
	public AudioClip crash;

	public AudioClip[] bgmClip;

	public static SoundCtrl instance;

	void Awake()
	{	
		// The static field holds whichever SoundCtrl ran Awake last.
		instance = this;

		// A stored value above zero starts the game muted; a missing key reads as 0, so sound
		// stays on.
		int mute = PlayerPrefs.GetInt( "Mute", 0);
		Mute(mute>0?true:false);
	}
	
	public void PlayButtonClick()
    {
		effectAudioSource.PlayOneShot(click);
    }

	public void PlayWrong()
	{
		effectAudioSource.PlayOneShot(wrong);
	}

	public void PlayRight()
	{
		effectAudioSource.PlayOneShot(right);
	}

	public void PlayDie()
	{
		effectAudioSource.PlayOneShot(die);
	}

	public void PlayWin()
	{
		effectAudioSource.PlayOneShot(win);
	}

	public void PlayLose()
	{
		effectAudioSource.PlayOneShot(lose);
	}

	public void PlayShot()
	{
		effectAudioSource.PlayOneShot(shot);
	}

	public void PlayExp()
	{
		effectAudioSource.PlayOneShot(exp, 0.7f);
	}

	public void PlayPingpong()
	{
		effectAudioSource.PlayOneShot(pingpong);
	}

	public void PlayEnemyDie()
    {
		effectAudioSource.PlayOneShot(enemyDie, 0.75f);
    }

	public void PlayEnemyHurt()
	{
		// Range(0, 2) over ints yields 0 or 1, so each hurt clip plays about half the time.
		effectAudioSource.PlayOneShot(UnityEngine.Random.Range(0, 2) == 0 ? enemyHurt : enemyHurt2, 0.75f);
	}

	public void PlayTap()
	{
		effectAudioSource.PlayOneShot(tap, 0.6f);
	}

	public void PlaySquish()
	{
		effectAudioSource.PlayOneShot(squish);
	}

	public void PlayCrash()
	{
		// A volume scale of 3 plays this clip louder than its source volume.
		effectAudioSource.PlayOneShot(crash, 3f);
    }

    public void Mute(bool isOn)
	{
		effectAudioSource.mute = isOn;
		bgm.mute = isOn;
	}

	public void PlayBGM()
	{
		// The int overload of Range excludes the upper bound, so every index of bgmClip can be
		// chosen.
		int index = UnityEngine.Random.Range(0, bgmClip.Length);
    	bgm.clip = bgmClip[index];
    	bgm.Play();
	}
}
