namespace Data
{
	public class LevelRecord
	{
		public bool isClear;
		public bool locked = true;
		public bool isReward;
		public bool isUnlockAnimation;
	}

	/// <summary>
	/// One puzzle, as the level editor writes it: level[piece] lists the piece's cells (x + y *
	/// width), color[piece] their colours (255 for none; may be null), hinder the locked cells, index
	/// the tray order, rotateIndex the pieces' turns. num is its place in the package.
	/// </summary>
	public class Level : RecordContext<LevelRecord>
	{
		public int num;
		public int width;
		public int height;
		public int blockcount;
		public string artName;
		public bool isDouble;
		public bool isRotate;
		public bool isFake;
		public bool isMirror;
		public bool isSpin;
		public byte[][] level;
		public byte[][] color;
		public byte[] hinder;
		public byte[] index;
		public byte[] rotateIndex;

		internal string package;

		protected override string ContextId()
		{
			return "level." + package + "." + num;
		}
	}
}
