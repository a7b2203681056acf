/// <summary>
/// Phases of a run; Example.Status prints the current one.
/// </summary>
public enum GameState
{
    READY,
    PLAY,
    GAMEOVER
}
