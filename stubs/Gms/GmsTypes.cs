// Stand-in for the Google Play services Java bindings (namespace Com.Google.Android.Gms): the four types that src/Com's interfaces name; no game code calls them.
namespace Com.Google.Android.Gms.Common.Api
{
    public class PendingResult<R>
    {
    }

    public class GoogleApiClient
    {
    }

    public class Status
    {
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject
    {
    }
}
