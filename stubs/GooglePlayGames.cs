// Stand-in for Google Play Games (GooglePlayGames): the profile constructor that Player calls.
// Nothing here signs in or reads a profile.
namespace GooglePlayGames
{
    public class PlayGamesUserProfile
    {
        protected PlayGamesUserProfile(string displayName, string playerId, string avatarUrl) { }
    }
}
