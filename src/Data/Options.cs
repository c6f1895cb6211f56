namespace Data
{
	public class OptionsRecord
	{
		public string quickPackageName = string.Empty;
		public int quickLevelIndex;
		public bool sawPixelArtModeUnlockAni;
		public bool sawSpinModeUnlockAni;
		public bool sawMirrorModeUnlockAni;
		public bool sawSpecialQuestUnlockAni;
	}

	/// <summary>
	/// The player's options: the level to resume and the unlock animations already seen.
	/// </summary>
	public class Options : RecordContext<OptionsRecord>
	{
		protected override string ContextId()
		{
			return "options";
		}
	}

	public class UserDataRecord
	{
		public bool isReviewed;
		public int allMoveCount;
	}

	/// <summary>
	/// What the player did: rated the game, moves made.
	/// </summary>
	public class UserData : RecordContext<UserDataRecord>
	{
		protected override string ContextId()
		{
			return "userdata";
		}
	}
}
