// Stands in for the Google SDK types that src's interface files name (Google Mobile Ads, the Play
// Games Android bindings). Declarations only: nothing in the game runs them.
using System;

namespace GoogleMobileAds.Api
{
	public class AdRequest { }

	public class AdFailedToLoadEventArgs : EventArgs { }

	public class CustomNativeEventArgs : EventArgs { }
}

namespace Com.Google.Android.Gms.Common.Api
{
	public class Status { }

	public class GoogleApiClient { }

	public class PendingResult<R> { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
	public class Stats_LoadPlayerStatsResultObject { }

	public class PlayerStats { }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public interface ISavedGameMetadata { }
}
