/*
 * Stand-in of the Unity engine's sound, not Unity itself: no sound is heard; AudioSource prints what it
 * plays ("[sound] music NAME", "[sound] sfx NAME"), so a run shows it.
 */
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = clip != null;
			if (isPlaying)
				Console.WriteLine("[sound] music " + clip.name);
		}

		public void PlayOneShot(AudioClip oneShot)
		{
			if (oneShot != null)
				Console.WriteLine("[sound] sfx " + oneShot.name);
		}
	}
}
