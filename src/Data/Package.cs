using JsonFx.Json;

namespace Data
{
	public class PackageRecord
	{
		public bool isLocked;
		public bool isNewUnlock;
		public bool isClear;
		public int page;
	}

	/// <summary>
	/// A package of levels. mode is "PIXEL_ART", "SPIN", "MIRROR" or anything else for classic.
	/// </summary>
	public class Package : RecordContext<PackageRecord>
	{
		public string name;
		public string display;
		public string mode;
		public int unlockCoin;
		public int rewardCoin;

		[JsonIgnore]
		public Level[] levels = new Level[0];

		/// <summary>
		/// Cleared levels among the first count (all of them when count is negative).
		/// </summary>
		public int ClearCount(int count = -1)
		{
			int n = (count < 0 || count > levels.Length) ? levels.Length : count;
			int clear = 0;
			for(int i = 0; i < n; ++i)
			{
				if(levels[i].record.isClear)
				{
					++clear;
				}
			}
			return clear;
		}

		public string GetGameMode()
		{
			return mode;
		}

		protected override string ContextId()
		{
			return "package." + name;
		}
	}
}
