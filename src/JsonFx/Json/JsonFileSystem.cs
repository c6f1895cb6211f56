using System.IO;

namespace JsonFx.Json
{
	/// <summary>
	/// The game's text data: Root/[postfix/]NAME.txt, relative to the working directory, where
	/// postfix is the chosen data set.
	/// </summary>
	public static class JsonFileSystem
	{
		public static string Root = "Assets/Data/text";

		public static string Read(string name)
		{
			string postfix = DataContainer<global::Data.Root>.GetPostfix();
			string path = string.IsNullOrEmpty(postfix)
				? Path.Combine(Root, name + ".txt")
				: Path.Combine(Root, postfix, name + ".txt");
			if(!File.Exists(path))
			{
				throw new FileNotFoundException("No data file " + path, path);
			}
			return File.ReadAllText(path);
		}
	}
}
