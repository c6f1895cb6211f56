using System.IO;
using JsonFx.Json;
using UnityEngine;

namespace Data
{
	/// <summary>
	/// The data set: root.txt names the packages; each package's levels are in NAME_package.txt,
	/// as the level editor writes them.
	/// </summary>
	public class Root : IContainerData
	{
		public Package[] packages = new Package[0];
		public Package[] specialPackages = new Package[0];

		[JsonIgnore]
		public Package currentPackage;
		[JsonIgnore]
		public Level currentLevel;
		[JsonIgnore]
		public Options options = new Options();
		[JsonIgnore]
		public UserData userdata = new UserData();

		public void OnLoaded()
		{
			string postfix = DataContainer<Root>.GetPostfix();
			foreach(Package package in packages)
			{
				Load(package, postfix);
			}
			foreach(Package package in specialPackages)
			{
				Load(package, postfix);
			}
			options.LoadContext(postfix);
			userdata.LoadContext(postfix);
		}

		static void Load(Package package, string postfix)
		{
			// A package without its file gets no levels and is only logged; any other read or
			// parse error propagates out of OnLoaded.
			try
			{
				package.levels = JsonReader.Deserialize<Level[]>(JsonFileSystem.Read(package.name + "_package"));
			}
			catch(FileNotFoundException e)
			{
				Debug.Log("[data] " + e.Message);
				package.levels = new Level[0];
			}

			// With no saved context, the package starts locked only if unlocking it costs coins.
			if(!package.LoadContext(postfix))
			{
				package.record.isLocked = package.unlockCoin > 0;
			}
			// num is the level's index in the package file, so reordering the file renumbers the
			// levels.
			for(int i = 0; i < package.levels.Length; ++i)
			{
				package.levels[i].num = i;
				package.levels[i].package = package.name;
				package.levels[i].LoadContext(postfix);
			}
		}
	}
}
