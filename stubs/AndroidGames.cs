// Plain declarations standing in for the classes of the Android games binding that the interfaces
// under src/Com name. Nothing calls them.
namespace Com.Google.Android.Gms.Common.Api {
	public class Status {}
	public class GoogleApiClient {}
	public interface PendingResult<R> {}
}

namespace Com.Google.Android.Gms.Games.Stats {
	public class Stats_LoadPlayerStatsResultObject {}
}
