namespace PriveLio.IO
{
	/// <summary>
	/// The global BMSoundHelper under this namespace.
	/// </summary>
	public static class BMSoundHelper
	{
		public static void Play(string name, bool loop)
		{
			// Play always passes 1.0f as the global Play's third argument.
			global::BMSoundHelper.Play(name, loop, 1.0f);
		}

		public static void PlayBGM(string name, int channel, bool loop, bool fade)
		{
			global::BMSoundHelper.PlayBGM(name, channel, loop, fade);
		}

		public static bool IsPlaying(string name)
		{
			return global::BMSoundHelper.IsPlaying(name);
		}
	}
}
