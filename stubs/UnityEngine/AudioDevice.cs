// Stand-in for the device's audio output: nothing is heard here, it records what plays.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class AudioDevice
	{
		public static string Music;
		public static readonly List<string> Played = new List<string>();

		public static void PlayMusic(string name) { Music = name; Debug.Log("[audio] music " + name); }
		public static void StopMusic() { if (Music != null) Debug.Log("[audio] music stopped"); Music = null; }
		public static void PlaySound(string name) { Played.Add(name); }
		public static void Clear() { Music = null; Played.Clear(); }
	}
}
