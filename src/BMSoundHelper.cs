using UnityEngine;

/// <summary>
/// Sound effects and background music on the audio device. The two switches are kept in PlayerPrefs;
/// nothing plays while one is off, and turning the music off stops it.
/// </summary>
public static class BMSoundHelper
{
	public static bool EnableSFX
	{
		get { return PlayerPrefs.GetInt("EnableSFX", 1) != 0; }
		set
		{
			PlayerPrefs.SetInt("EnableSFX", value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	public static bool EnableBGM
	{
		get { return PlayerPrefs.GetInt("EnableBGM", 1) != 0; }
		set
		{
			PlayerPrefs.SetInt("EnableBGM", value ? 1 : 0);
			PlayerPrefs.Save();
			if(!value)
			{
				AudioDevice.StopMusic();
			}
		}
	}

	public static void Play(string name)
	{
		Play(name, false, 1.0f);
	}

	public static void Play(string name, bool loop, float volume)
	{
		if(EnableSFX)
		{
			AudioDevice.PlaySound(name);
		}
	}

	public static void PlayBGM(string name)
	{
		PlayBGM(name, 0, true, true);
	}

	public static void PlayBGM(string name, int channel, bool loop, bool fade)
	{
		if(EnableBGM)
		{
			AudioDevice.PlayMusic(name);
		}
	}

	/// <summary>
	/// True when name is the music playing now.
	/// </summary>
	public static bool IsPlaying(string name)
	{
		return AudioDevice.Music != null && AudioDevice.Music == name;
	}
}
