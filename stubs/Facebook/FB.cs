// Stands in for the Facebook SDK for Unity (Facebook.Unity.FB): Init answers at once that the SDK is
// ready, ActivateApp (the app-launch event) is only logged.
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		public static void Init(InitDelegate onInitComplete = null)
		{
			IsInitialized = true;
			Debug.Log("[facebook] init");
			if (onInitComplete != null) onInitComplete();
		}

		public static void ActivateApp()
		{
			Debug.Log("[facebook] activate app");
		}

		internal static void Reset() { IsInitialized = false; }
	}
}
