// Resets the state of the service stand-ins (ads, billing, analytics, mail, Facebook) for a fresh
// world; what they keep in PlayerPrefs (alarms, consent) goes with PlayerPrefs.
public static class StandIns
{
	public static void Reset()
	{
		AdManager.Reset();
		PriveLio.Store.UncleBill.Reset();
		PriveLio.DWATTHelper.Reset();
		SeltaVex.Share.FeedbackSent = 0;
		Facebook.Unity.FB.Reset();
	}
}
