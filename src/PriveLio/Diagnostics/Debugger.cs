using UnityEngine;

namespace PriveLio.Diagnostics
{
	/// <summary>
	/// Checks that log an error and go on, as the device build does.
	/// </summary>
	public static class Debugger
	{
		public static void Assert(bool condition)
		{
			Assert(condition, "Assertion failed");
		}

		public static void Assert(bool condition, string message)
		{
			if(!condition)
			{
				Debug.LogError("[assert] " + message);
			}
		}

		public static void LogError(string message)
		{
			Debug.LogError(message);
		}
	}
}
