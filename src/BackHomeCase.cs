/// <summary>
/// How the Main scene is entered: NOTHING at launch (the fly-in intro), SIMPLE from the home button,
/// UPGRADE from the game-over upgrade button.
/// </summary>
public enum BackHomeCase
{
    NOTHING,
    SIMPLE,
    UPGRADE
}
