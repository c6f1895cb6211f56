namespace PriveLio.Data
{
	/// <summary>
	/// Build profile: cheats (entering locked levels and packages) are off in a player's build.
	/// </summary>
	public static class Profile
	{
		public static bool IsEnableCheat = false;
	}
}
