/*
 * Provides per-character balance values from fixed tables built in Awake. Each table has a row per
 * character ID 0 to 3 and a column per level step 0 to 10. There is also a coin shop list and
 * unlock data read from PlayerPrefs. Methods with no arguments index the tables by the CharacterID
 * and CharacterLevel of a CPlayer after calling its SetPlayer; indices outside those ranges throw.
 */
using UnityEngine;

public class TableValue : SingletonBase<TableValue>
{

    int[] unlockCharacter;
    int[] unlockCharacterCoin;
    int[,] levelStep;
    int[,] levelUpCoin;
    int[] coinShop;
    string[] coinTier;
    int[,] goldChance;
    int[,] enemyChance;
    int[,] goldEnemyChance;
    float[,] timeEndurance;
    CPlayer player;

    void Awake(){

        player = new CPlayer ();
        player.SetPlayer ();
        // Character 0 is fixed as unlocked (1); the others come from PlayerPrefs, where a missing
        // key reads as 0, meaning locked.
        unlockCharacter = new int[] { 1, PlayerPrefs.GetInt("Character1Unlock"), PlayerPrefs.GetInt("Character2Unlock"), PlayerPrefs.GetInt("Character3Unlock") };
        // Each nonzero unlock price equals the last column of the same row in levelUpCoin (1820,
        // 2730, 5460).
        unlockCharacterCoin = new int[] { 0, 1820, 2730, 5460 };
        // For example, LevelStep(1, 3) returns 640 and LevelStep(0, 10) returns 5120.
        levelStep = new int[,] { 
            { 0, 5, 15, 35, 75, 150, 310, 640, 1280, 2560, 5120 }, 
            { 0, 120, 310, 640, 1280, 2560, 5120, 9000, 15000, 22000, 30000 }, 
            { 0, 310, 640, 1280, 2560, 5120,9000,15000,22000,30000, 40000 }, 
            { 0, 640, 1280, 2560, 5120, 9000, 15000, 22000, 30000, 40000, 55000 } }; 

        levelUpCoin = new int[,] { 
            { 0, 5, 20, 40, 70, 110, 160, 220, 290, 370, 460 }, 
            { 0, 200, 300, 420, 560, 720, 900, 1100, 1320, 1560, 1820 }, 
            { 0, 300, 450, 630, 840, 1080, 1350, 1650, 1980, 2475, 2730 }, 
            { 0, 600, 900, 1260, 1680, 2160, 2700, 3300, 3960, 4940, 5460 } }; 
        // coinShop and coinTier pair by index 0 to 5; for example, PlusCoin(2) gives 1800 coins
        // for CoinTier(2), $2.99.
        coinShop = new int[] { 500, 1100, 1800, 3000, 5800, 12000 };
		coinTier = new string[] { "$0.99", "$1.99", "$2.99", "$4.99", "$9.99", "$19.99" };

      

        // goldChance and enemyChance hold the same numbers row for row.
        goldChance = new int[,] { 
            { 100, 100, 105, 110, 115, 120, 125, 130, 135, 140, 150 }, 
            { 140, 140, 145, 150, 155, 160, 165, 170, 175, 180, 200 }, 
            { 180, 180, 185, 190, 195, 200, 205, 210, 225, 230, 240 }, 
            { 220, 220, 225, 230, 235, 240, 245, 250, 255, 260, 270 } };

        enemyChance = new int[,] { 
            { 100, 100, 105, 110, 115, 120, 125, 130, 135, 140, 150 }, 
            { 140, 140, 145, 150, 155, 160, 165, 170, 175, 180, 200 }, 
            { 180, 180, 185, 190, 195, 200, 205, 210, 225, 230, 240 }, 
            { 220, 220, 225, 230, 235, 240, 245, 250, 255, 260, 270 } };
    
        goldEnemyChance = new int[,] { 
            { 1, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 }, 
            { 7, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 }, 
            { 9, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18 }, 
            { 13, 13, 14, 15, 16, 17, 18, 18, 20, 21, 22 } };

        timeEndurance = new float[,] { 
            { 3f, 3f, 3.3f, 3.6f, 3.9f, 4.2f, 4.5f, 4.8f, 5.1f, 5.4f, 5.7f },
            { 4f, 4f, 4.5f, 5f, 5.5f, 6f, 6.5f, 7f, 7.5f, 8f, 8.5f},
            {6f, 6f, 7f, 8f, 9f, 10f, 11f, 12f, 13f, 14f,15f},
            {12f, 12f, 13f, 14f, 15f, 16f, 17f, 18f, 19f, 20f,21f}};

    }

    public bool UnlockCharacter()
    {
        player.SetPlayer ();
        // The unlock flags are reread from PlayerPrefs on each call, so an unlock saved since
        // Awake is seen here.
        unlockCharacter = new int[]{1,  PlayerPrefs.GetInt("Character1Unlock"), PlayerPrefs.GetInt("Character2Unlock"), PlayerPrefs.GetInt("Character3Unlock")};

        // Any nonzero stored flag counts as unlocked.
        if (unlockCharacter [player.CharacterID] == 0) {
            return false;
        
        }else{
            return true;
        }
    }

    public int UnlockCharacterCoin()
    {
        player.SetPlayer ();
        return unlockCharacterCoin [player.CharacterID];

    }
    public int LevelStep(int characterID, int step)
    {
        return levelStep [characterID, step];
    }
    public int LevelUpCoin(int characterID, int step)
    {
        return levelUpCoin [characterID, step];
    }
    public int PlusCoin(int num)
    {
        return coinShop [num];
    }
    public string CoinTier(int num)
    {
        return coinTier[num];
    }
    public int GoldChance(int characterID, int step)
    {
        player.SetPlayer ();
        return goldChance [characterID, step];
    }
    public int EnemyChance(int characterID, int step)
    {
        player.SetPlayer ();
        return enemyChance [characterID, step];
    }
    public int GoldEnemyChance(int characterID, int step)
    {
        player.SetPlayer ();
        return goldEnemyChance [characterID, step];
    }
    public int GoldEnemyChance()
    {
        player.SetPlayer ();
        // For example, CharacterID 2 at CharacterLevel 4 gives 12.
        return goldEnemyChance [player.CharacterID, player.CharacterLevel];
    }
    public float TimeEndurance(int characterID, int step)
    {
        player.SetPlayer ();
        return timeEndurance [characterID, step];
    }
    public float TimeEndurance()
    {
        player.SetPlayer ();
        // For example, CharacterID 3 at CharacterLevel 10 gives 21.
        return timeEndurance[player.CharacterID,player.CharacterLevel];
    }
}
