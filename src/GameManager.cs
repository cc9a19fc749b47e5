/*
 * Holds the game's sound and ad banner as one shared object, made on first use and kept across scenes.
 * A clip is the AudioClip that Resources holds under "sound/" plus its name.
 */
using UnityEngine;

public class GameManager
{
	public static GameManager instance;
	private AudioSource music;
	private AudioSource sfx;

	public static GameManager getInstance()
	{
		if (instance == null)
		{
			instance = new GameManager();
			GameObject g = new GameObject("GameManager");
			Object.DontDestroyOnLoad(g);
			instance.music = g.AddComponent<AudioSource>();
			instance.sfx = g.AddComponent<AudioSource>();
		}

		return instance;
	}

	public void playSfx(string name)
	{
		sfx.PlayOneShot(Resources.Load("sound/" + name) as AudioClip);
	}

	/// <summary>
	/// With restart false, the same music already playing goes on.
	/// </summary>
	public void playMusic(string name, bool restart)
	{
		AudioClip clip = Resources.Load("sound/" + name) as AudioClip;
		if (!restart && music.isPlaying && music.clip == clip)
			return;
		music.clip = clip;
		music.loop = true;
		music.Play();
	}

	public void showBanner()
	{
		AdBanner.show(true);
	}

	public void setBannerVisible(bool visible)
	{
		AdBanner.show(visible);
	}

	public void initLocalize()
	{
	}
}
