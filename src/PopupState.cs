/// <summary>
/// What the popup prefab shows and what its buttons do.
/// </summary>
public enum PopupState
{
    NEEDCOIN,
    CONFIRMPRICE,
    BACKBUTTONMAIN,
    BACKBUTTONINGAME,
    REBORN,
    DOUBLECOIN,
    CONNECTERROR,
    ADFAILED,
    OUTOFADS
}
