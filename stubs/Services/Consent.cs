// Stands in for the maker's consent dialogs: BMGDPR (the EU data-protection dialog; the player is in
// the EU when the environment variable GAME_EU is 1, and the dialog answers "agree" at once, kept in
// PlayerPrefs "BMGDPR.Agreed") and BMTerms (the terms of service; agreed unless GAME_TERMS is 0).
using System;
using UnityEngine;

public static class BMGDPR
{
	public static bool IsEU()
	{
		return Environment.GetEnvironmentVariable("GAME_EU") == "1";
	}

	/// <summary>Whether the player agreed in the dialog (on this install).</summary>
	public static bool IsAgreed
	{
		get { return PlayerPrefs.GetInt("BMGDPR.Agreed", 0) == 1; }
	}

	public static void ShowGDPR(object parent, Action<bool> onDone)
	{
		Debug.Log("[consent] GDPR dialog: agreed");
		PlayerPrefs.SetInt("BMGDPR.Agreed", 1);
		PlayerPrefs.Save();
		if (onDone != null) onDone(true);
	}
}

public static class BMTerms
{
	public static bool IsTermsAgree()
	{
		return Environment.GetEnvironmentVariable("GAME_TERMS") != "0";
	}

	public static void ShowTerms()
	{
		Debug.Log("[consent] terms of service dialog");
	}
}
