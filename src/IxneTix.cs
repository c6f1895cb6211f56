/// <summary>
/// BMSoundHelper under another name.
/// </summary>
public static class IxneTix
{
	public static void Play(string name)
	{
		BMSoundHelper.Play(name);
	}

	public static void PlayBGM(string name)
	{
		BMSoundHelper.PlayBGM(name);
	}

	public static bool IsPlaying(string name)
	{
		return BMSoundHelper.IsPlaying(name);
	}
}
