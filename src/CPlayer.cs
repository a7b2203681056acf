using UnityEngine;

/// <summary>
/// The saved character: "CharacterID", and "Level" and "Exp" followed by the ID, as
/// MainUIManager.ResetSave seeds them. Setting a value saves it at once.
/// </summary>
public class CPlayer
{
    int characterID;
    int characterLevel;
    int currentExp;

    public CPlayer()
    {
        SetPlayer();
    }

    public void SetPlayer()
    {
        characterID = PlayerPrefs.GetInt("CharacterID");
        characterLevel = PlayerPrefs.GetInt("Level" + characterID);
        currentExp = PlayerPrefs.GetInt("Exp" + characterID);
    }

    public int CharacterID
    {
        get { return characterID; }
        set { characterID = value; PlayerPrefs.SetInt("CharacterID", value); }
    }

    public int CharacterLevel
    {
        get { return characterLevel; }
        set { characterLevel = value; PlayerPrefs.SetInt("Level" + characterID, value); }
    }

    public int CurrentExp
    {
        get { return currentExp; }
        set { currentExp = value; PlayerPrefs.SetInt("Exp" + characterID, value); }
    }

    /// <summary>
    /// The texture name prefix under Resources "Ninja/", the same ID as the "ninjaBig" sprites.
    /// </summary>
    public string CharacterName
    {
        get { return "ninja" + characterID; }
    }

    public int MaxExp()
    {
        return TableValue.Inst.LevelStep(characterID, characterLevel);
    }

    public float ExpFillAmount()
    {
        return (float)currentExp / MaxExp();
    }
}
