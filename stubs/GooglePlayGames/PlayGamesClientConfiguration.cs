// Stand-in for the Google Play Games plugin's client configuration (namespace GooglePlayGames.BasicApi), built as SocialManager builds it.
namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        private PlayGamesClientConfiguration()
        {
        }

        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    // SocialManager imports this namespace and calls nothing in it; a namespace exists only with a type in it.
    internal static class MultiplayerNamespace
    {
    }
}
