/*
 * Holds game-wide values shared through SingletonBase. PlayerControl reads isAttack and
 * playerDirection here and writes the touched cube, the hit enemy and the hit flags.
 */
using UnityEngine;

public class PublicValue : SingletonBase<PublicValue>
{
    public float playerPosX;
    public int score;
    public int highScore;
    public bool isAttack;
    public int playerDirection;
    public bool isKickEnemy;
    public bool isAttackedFromEnemy;
    public PopupState popupState;
    public BackHomeCase backHomeCase;

	public int ClickedCoinButtonNumber = 0;

    public GameObject currentCube;
    public Vector3 currentCubePos;

    public GameObject colliderEnemy;


    System.TimeSpan elapsedSpan;
    System.DateTime date;
    System.DateTime lastDate;
    
    /// <summary>
    /// The four character kinds match the four rows of each table in TableValue.
    /// </summary>
    public static int ninjaKindCount = 4;
    public static int maxGateNum = 5;


    // Use this for initialization
    void Start()
    {
      
        lastDate = System.DateTime.Now;

    }

    void CheckGateTime()
    {

        var date = System.DateTime.Now;
        // Round-trips the current time through the O format with the invariant culture and logs
        // both values for comparison.
        var cur = date.ToString("O");
        var ex = System.DateTime.ParseExact(cur, "O", System.Globalization.CultureInfo.InvariantCulture);

        Debug.Log(date);
        Debug.Log(ex);

    }

    public void TickTok()
    {

    
    }

    void OnApplicationQuit()
    {



    }
}
