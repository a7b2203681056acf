namespace GooglePlayGames.BasicApi.Multiplayer
{
    /// <summary>
    /// Adds no state to PlayGamesUserProfile. The internal constructor limits creation to this
    /// assembly.
    /// </summary>
    public class Player : PlayGamesUserProfile
    {
        /// <summary><para>Constructor for Player.</para> </summary>
        /// <param name="displayName">Display name.</param>
        /// <param name="playerId">Player identifier.</param>
        /// <param name="avatarUrl">Avatar URL.</param>
        internal Player(string displayName, string playerId, string avatarUrl)
            : base(displayName, playerId, avatarUrl)
        {
            // Nothing to construct.
        }
    }
}
