/*
 * Runs one round of a stair-climbing game: it lays out the stairs, scatters coins and enemies on
 * them, runs a time ring and ends the round. Start places 18 stairs with FirstCreateStair. As the
 * player climbs, MoveUpStair moves stair objects to the top. Both share lastStairPos,
 * isRightDirStair and stairCount. Each step goes through MoveUpPlayer, which pulls the ring back
 * and raises the score, while Update fills the ring and ends the round at full or when the player
 * falls. Coin pickups fly to the counter and are saved in PlayerPrefs one at a time, and the
 * button handlers revive, double coins or open popups through the shared PublicValue singleton.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {
    /// <summary>
    /// Filled lazily by Instance on first access.
    /// </summary>
    static GameManager m_Instance = null;
    public Transform UIRoot;
    public GameObject stairPrefab;
    public GameObject stairs;
    public GameObject player;
    public GameObject enemyPrefab;
    public GameObject enemyGoldPrefab;
    public GameObject coinPrefab;
    BoxCollider playerCollider;
    /// <summary>
    /// Direction of the most recent stair. It is read before each new stair to decide whether the
    /// run keeps going the same way.
    /// </summary>
    bool isRightDirStair = true;
    /// <summary>
    /// Local position of the topmost stair. Every new or recycled stair goes one unit above it and
    /// one unit left or right.
    /// </summary>
    Vector3 lastStairPos;
    /// <summary>
    /// Counts only stairs made in FirstCreateStair. It drives the first-stairs rule in
    /// ChangeStairDirection and the growing coin and enemy odds.
    /// </summary>
    int stairCount;
    public GameState gameState;
    public GameObject mainCamera;
    public GameObject popupObj;
    public UILabel scoreLabel;
    public UILabel highScoreLabel;
    public UISprite timeCircle;
    public UISprite timeTextSprite;
    public GameObject topUI;
    public UILabel coinLabel;
    public UILabel getCoinLabel;
    public Transform bulletCoin;
    public Camera uiCamera;
    public GameObject upPanel;
    public GameObject coin2D;
    public UILabel levelLabel;
    public UISprite currentExp;
    public GameObject upgradeButton;
    public UILabel gateNum;
    public UILabel gateTimeLabel;    
    public UIButton btnReplay;
    /// <summary>
    /// Camera rest pose (cameraInPos) and the pulled-back pose (cameraOutPos) that MoveUpPlayer
    /// briefly moves toward on each step.
    /// </summary>
    Vector3 cameraInPos;
    Vector3 cameraOutPos;
    /// <summary>
    /// Latches so that each caution tween starts once per threshold crossing rather than every
    /// frame.
    /// </summary>
    bool isTimeCaution = false;
    bool isShakeCaution = false;
    CPlayer myPlayer;
    public AudioClip moveFast;
    public AudioClip moveTurn;
    public AudioClip hitEnemy;
    public AudioClip playerFallMan;
    public AudioClip playerFallWoman;
    public AudioClip bloodSpatter;
    public AudioClip playerHitMan;
    public AudioClip playerHitWoman;
    public AudioClip emptyKickBoing;
    public AudioClip curtainDown;
    public AudioClip getCoin;
    UIPlayerControl uiplayerControl;
    /// <summary>
    /// Set by Reborn; nothing in this class reads it.
    /// </summary>
    public bool isReborn;

    public static GameManager Instance {
        get {
            if(m_Instance == null) {
                // Looks the object up by the scene name "GameManager", so an object with exactly
                // that name must carry this component.
                m_Instance = GameObject.Find("GameManager").GetComponent<GameManager>();
            }
            return m_Instance;
        }
    }
    void Awake() {
        // READY keeps Update from growing the time ring until Start has finished building stairs.
        gameState = GameState.READY;
        cameraInPos = new Vector3(-1f, 1.2f, -10f);
        cameraOutPos = new Vector3(-1.5f, 3.5f, -15f);
        coinLabel.text = PlayerPrefs.GetInt("CoinNum").ToString();
        uiplayerControl = GameObject.Find("UI Root").GetComponent<UIPlayerControl>();
    }
    // Use this for initialization
    void Start () {
        myPlayer = new CPlayer();
        SingletonBase<PublicValue>.Inst.score = 0;
        SingletonBase<PublicValue>.Inst.highScore = PlayerPrefs.GetInt("HighScore");
        SingletonBase<PublicValue>.Inst.isAttackedFromEnemy = false;
        highScoreLabel.text = PlayerPrefs.GetInt("HighScore").ToString();
        playerCollider = player.GetComponent<BoxCollider>();
        lastStairPos = Vector3.zero;
        // Each call takes lastStairPos as updated by the previous call, so the 18 stairs form a
        // connected zigzag column.
        for (int i = 0; i < 18; i++) {
            FirstCreateStair(lastStairPos + Vector3.up * 1f);
        }
        gameState = GameState.PLAY;
        // The camera eases in from wherever the scene placed it to the rest pose over 2.5 seconds.
        iTween.MoveTo(mainCamera, iTween.Hash("x", cameraInPos.x, "y", cameraInPos.y, "z", cameraInPos.z, "time", 2.5f, "easetype", "easeInOutQuad"));
    }
	
	// Update is called once per frame
	void Update () {
        // The Android back key opens the in-game back-button popup in any state.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape)) {
            SingletonBase<PublicValue>.Inst.popupState = PopupState.BACKBUTTONINGAME;
            NGUITools.AddChild(UIRoot.gameObject, popupObj);
        }
        
        if (gameState == GameState.PLAY) {
            // A downward speed beyond 0.5 means the player stepped off the stairs. Making the
            // collider a trigger lets the body drop through everything, and the torque spins it
            // according to its facing.
            if (player.GetComponent<Rigidbody>().velocity.y < -0.5f) {
                gameState = GameState.GAMEOVER;
                playerCollider.isTrigger = true;
                SingletonBase<AudioMgr>.Inst.PlaySfx(player.transform.position, Instance.emptyKickBoing);
                if(PlayerPrefs.GetInt("CharacterID") == 1) {
                    SingletonBase<AudioMgr>.Inst.PlaySfx(player.transform.position, Instance.playerFallWoman);
                } else {
                    SingletonBase<AudioMgr>.Inst.PlaySfx(player.transform.position, Instance.playerFallMan);
                }
                Rigidbody rbody = player.GetComponent<Rigidbody>();
                rbody.AddTorque(transform.forward * SingletonBase<PublicValue>.Inst.playerDirection * -50);
            }
        }
        


        // After game over the red pulse is switched off every frame, and none of the timer logic
        // below runs.
        if(Instance.gameState == GameState.GAMEOVER) {
            TimeCaution(false);
            return;
        }

        if(gameState != GameState.READY) {
            // The fill rate grows with the logarithm of the score, using TimeEndurance() as the
            // base. For example, with base 10 and score 100 the ring gains 0.2 per second.
            timeCircle.fillAmount += Time.deltaTime * 0.1f * Mathf.Log(SingletonBase<PublicValue>.Inst.score, SingletonBase<TableValue>.Inst.TimeEndurance());
        }
        
        // Past half full the current cube gets a slow wobble, once per crossing.
        if (timeCircle.fillAmount > 0.5f && !isShakeCaution) {
            isShakeCaution = true;
            ShakeCube(0.2f);
        } else if (timeCircle.fillAmount <= 0.5f && isShakeCaution) {
            isShakeCaution = false;
        }

        // Past three quarters the cube gets a faster wobble and the time text starts pulsing red.
        // Dropping back below clears the pulse.
        if (timeCircle.fillAmount > 0.75f && !isTimeCaution) {
            isTimeCaution = true;
            ShakeCube(0.06f);            
            TimeCaution(true);
        } else if (timeCircle.fillAmount <= 0.75f && isTimeCaution) {
            isTimeCaution = false;            
            TimeCaution(false);
        }
        // A full ring ends the round: the player becomes a trigger and the current cube sinks five
        // units over 0.6 seconds.
        if (timeCircle.fillAmount >= 1 && gameState == GameState.PLAY) {
            gameState = GameState.GAMEOVER;
            playerCollider.isTrigger = true;
            
            Vector3 endPos = SingletonBase<PublicValue>.Inst.currentCube.transform.localPosition - Vector3.up * 5;
            TweenPosition tp = TweenPosition.Begin(SingletonBase<PublicValue>.Inst.currentCube, 0.6f, endPos);
            tp.method = UITweener.Method.EaseIn;
        }

    }

    /// <summary>
    /// Ping-pongs the current cube sideways. Longer durations use a smaller swing: 0.2 s gives 0.02
    /// units, while 0.06 s gives 0.04 units.
    /// </summary>
    void ShakeCube(float duration) {
        float x;
        if(duration > 0.15f) {
            x = 0.02f;
        } else {
            x = 0.04f;
        }
        Vector3 endPos = SingletonBase<PublicValue>.Inst.currentCube.transform.localPosition + Vector3.right * x;
        TweenPosition tp = TweenPosition.Begin(SingletonBase<PublicValue>.Inst.currentCube, duration, endPos);
        tp.style = UITweener.Style.PingPong;
    }

    /// <summary>
    /// Pulses the time sprite red every 0.1 s, or fades it once back to white.
    /// </summary>
    void TimeCaution(bool isCaution) {
        if (isCaution) {
            TweenColor tc = TweenColor.Begin(timeTextSprite.gameObject, 0.1f, Color.red);
            tc.style = UITweener.Style.PingPong;
        } else {
            TweenColor tc = TweenColor.Begin(timeTextSprite.gameObject, 0.3f, Color.white);
            tc.style = UITweener.Style.Once;
        }
    }

    void FirstCreateStair(Vector3 pos) { //position
        // The direction is chosen before stairCount is incremented, so the first two stairs always
        // go right.
        int ranInt = ChangeStairDirection();
        // Keeps the previous direction so the enemy check below can require that the stair did not
        // turn.
        bool isTempRightDir = isRightDirStair;
        if (ranInt < 2) { //right
            pos = pos + Vector3.right * 1;
            isRightDirStair = true;
        } else { //left
            pos = pos - Vector3.right * 1;
            isRightDirStair = false;
        }
        GameObject obj = Instantiate(stairPrefab, pos, Quaternion.identity);
        stairCount++;
        obj.name = "Stair" + stairCount;
        obj.transform.parent = stairs.transform;
        lastStairPos = obj.transform.localPosition;
        int ranGold = Random.Range(0, 1000);
        // Coin odds are (GoldChance + stairCount) out of 1000, only after stair 10. For example,
        // GoldChance 50 at stair 15 gives ranGold < 65, a 6.5% chance.
        if (ranGold < SingletonBase<TableValue>.Inst.GoldChance(myPlayer.CharacterID, myPlayer.CharacterLevel) + stairCount
            && stairCount > 10) {            
            CreateCoin(lastStairPos);
        }
        int ranEnemy = Random.Range(0, 1000);
        // Enemy odds add stairCount capped at 300, out of 1000. Enemies appear only after stair 20
        // and only on a stair that continues the same direction.
        if (ranEnemy < SingletonBase<TableValue>.Inst.EnemyChance(myPlayer.CharacterID, myPlayer.CharacterLevel) + (stairCount < 300 ? stairCount : 300) 
            && isTempRightDir == isRightDirStair && stairCount > 20) {            
            CreateEnemy(pos);
        }
    }
    void CreateEnemy(Vector3 pos) {
        GameObject objEnemy;
        // Range(0, 100) yields 0–99 and the test uses <=, so a GoldEnemyChance of 10 selects the
        // gold prefab 11 times in 100.
        if(Random.Range(0, 100) <= SingletonBase<TableValue>.Inst.GoldEnemyChance()) {
            objEnemy = Instantiate(enemyGoldPrefab, pos, Quaternion.identity);
        } else {
            objEnemy = Instantiate(enemyPrefab, pos, Quaternion.identity);
        }
        // When the stair run goes left, the enemy is mirrored on x so it faces the other way.
        if(!isRightDirStair) {
            objEnemy.transform.localScale = new Vector3(-1, 1, 1);
        }
    }
    void CreateCoin(Vector3 pos) {
        Instantiate(coinPrefab, pos, Quaternion.identity);
    }

    /// <summary>
    /// Recycles an existing stair object by moving it to the top, one step above lastStairPos.
    /// stairCount is not changed, so the direction odds stay in their normal mode.
    /// </summary>
    public void MoveUpStair(GameObject obj) {
        Vector3 pos = lastStairPos + Vector3.up * 1;
        bool isTempRightDir = isRightDirStair;
        int ranInt = ChangeStairDirection();
        if (ranInt < 2) { //right
            pos = pos + Vector3.right * 1;
            isRightDirStair = true;
        } else { //left
            pos = pos - Vector3.right * 1;
            isRightDirStair = false;
        }
        obj.transform.localPosition = pos;
        lastStairPos = pos;
        // Recycled stairs use flat odds: a coin one time in four, and an enemy one time in four
        // when the direction did not change.
        int ranGold = Random.Range(0, 4);
        if (ranGold == 0) {
            CreateCoin(lastStairPos);
        }
        int ranEnemy = Random.Range(0, 4);
        if (ranEnemy == 0 && isTempRightDir == isRightDirStair) {
            CreateEnemy(lastStairPos);
        }
    }
    /// <summary>
    /// Returns a value below 2 for right and 2 or more for left. From right, Range(0,3) gives
    /// 0,1,2, so the stairs stay right two times in three. From left, Range(1,4) gives 1,2,3, so
    /// only 1 turns right. Each step therefore keeps its direction with probability 2/3.
    /// </summary>
    int ChangeStairDirection() {
        if (stairCount < 2) return 0;

        int ranInt;
        if (isRightDirStair) {
            ranInt = Random.Range(0, 3);
        } else {
            ranInt = Random.Range(1, 4);
        }
        return ranInt;
    }

    public void MoveUpPlayer(int direction) {
        // Moves the camera 30% of the way toward the pulled-back pose. From the rest pose
        // (-1,1.2,-10) the offset is (-0.15,0.69,-1.5), giving (-1.15,1.89,-11.5). The second
        // tween waits 0.5 s, then eases back to rest over 3 s.
        Vector3 subDelta = (cameraOutPos - mainCamera.transform.localPosition) * 0.3f;
        Vector3 camPosDelta = mainCamera.transform.localPosition + subDelta;
        iTween.MoveTo(mainCamera, iTween.Hash("x", camPosDelta.x, "y", camPosDelta.y, "z", camPosDelta.z, "time", 0.5f, "islocal", true));
        iTween.MoveTo(mainCamera, iTween.Hash("x", cameraInPos.x, "y", cameraInPos.y, "z", cameraInPos.z, "time", 3f, "delay", 0.5f,
            "islocal", true, "easetype", "easeInOutQuint"));

        // Each step removes a tenth of the time ring.
        timeCircle.fillAmount -= 0.1f;
        SingletonBase<PublicValue>.Inst.score++;
        scoreLabel.text = SingletonBase<PublicValue>.Inst.score.ToString();
        // A score equal to or above the stored best is written to PlayerPrefs on every step, not
        // only at game over.
        if (SingletonBase<PublicValue>.Inst.score >= SingletonBase<PublicValue>.Inst.highScore) {
            highScoreLabel.text = SingletonBase<PublicValue>.Inst.score.ToString();
            PlayerPrefs.SetInt("HighScore", SingletonBase<PublicValue>.Inst.score);
        }
    }

    public void GameOverUI() {
        CalculateLevel();
        // With no gates left in PlayerPrefs, the replay button is disabled.
        if(PlayerPrefs.GetInt("GateNum") == 0) {
            btnReplay.isEnabled = false;
        }
        SingletonBase<CGate>.Inst.CalculatePlusGate(gateNum, gateTimeLabel);
        // Drops the top curtain panel to y = -700 with a bounce.
        TweenPosition tp = TweenPosition.Begin(topUI, 1f, new Vector3(0, -700, 0));
        tp.method = UITweener.Method.BounceIn;

        SingletonBase<AudioMgr>.Inst.PlaySfx(topUI.transform.position, Instance.curtainDown);
    }

    void CalculateLevel() {
        myPlayer.SetPlayer();
        // Below level 10 it shows the level and experience bar. A full bar marks the level red and
        // reveals the upgrade button.
        if (myPlayer.CharacterLevel < 10) {           
            levelLabel.text = myPlayer.CharacterLevel.ToString();
            currentExp.fillAmount = myPlayer.ExpFillAmount();
            if (currentExp.fillAmount == 1) {
                levelLabel.color = Color.red;
                upgradeButton.SetActive(true);
            }   
        } else {
            levelLabel.text = "MAX";
            levelLabel.color = new Color(255, 255, 255);
            currentExp.fillAmount = 1;
        }
    }

    
    /// <summary>
    /// Converts the pickup's world position to UI space, spawns a 2D coin there and flies it to the
    /// counter at (190, 480). ShowCoinUp_ later credits it.
    /// </summary>
    public void UpCoin(Vector3 position) {
        Vector3 screenPos = CUtil.GetScreenPos(position);

        GameObject objCoin = NGUITools.AddChild(upPanel, coin2D);
        objCoin.transform.localPosition = screenPos;
        TweenPosition tp = TweenPosition.Begin(objCoin, 0.6f, new Vector3(190f, 480f, 0));
        tp.method = UITweener.Method.EaseIn;
        SingletonBase<AudioMgr>.Inst.PlaySfx(objCoin.transform.position, getCoin);
        StartCoroutine(ShowCoinUp_(objCoin));
    }
    /// <summary>
    /// Bursts coinNum coins from one point, each scattered up to 100 UI units within 0.2 s. They
    /// are spawned 0.03 s apart, and each is credited on arrival.
    /// </summary>
    public IEnumerator UpCoins(Transform col, int coinNum) {
        Vector3 startPoint = CUtil.GetScreenPos(col.position);
        for (int i = 0; i < coinNum; i++) {
            GameObject objCoin = NGUITools.AddChild(upPanel, coin2D);
            objCoin.transform.localPosition = startPoint;
            float randomX = objCoin.transform.localPosition.x + Random.Range(-100, 100);
            float randomY = objCoin.transform.localPosition.y + Random.Range(-100, 100);
            TweenPosition tp = TweenPosition.Begin(objCoin, 0.2f, new Vector3(randomX, randomY, 0));
            tp.method = UITweener.Method.EaseIn;
            StartCoroutine(ShowCoinUp_(objCoin));
            yield return new WaitForSeconds(0.03f);
        }

    }
    /// <summary>
    /// Waits out the scatter, then moves the coin to the counter over 0.5 s. Only after arrival
    /// does it add one to the session count and to the saved total, then destroy the coin.
    /// getCoinLabel must therefore always hold integer text.
    /// </summary>
    IEnumerator ShowCoinUp_(GameObject obj) {
        Vector3 endPos = new Vector3(190f, 480f, 0);
        yield return new WaitForSeconds(0.2f);
        TweenPosition tp = TweenPosition.Begin(obj, 0.5f, endPos);
        tp.method = UITweener.Method.EaseInOut;      
        yield return new WaitForSeconds(0.5f);
        int getCoinNum = int.Parse(getCoinLabel.text) + 1;
        getCoinLabel.text = getCoinNum.ToString();
        int coinNum = PlayerPrefs.GetInt("CoinNum") + 1;
        PlayerPrefs.SetInt("CoinNum", coinNum);
        // The counter shows the saved total followed by this round's gain, for example "107(+7)".
        coinLabel.text = coinNum.ToString() + "(+" + getCoinNum.ToString() + ")";
        Destroy(obj);
    }

    public void ClickUpgrade() {
        SingletonBase<PublicValue>.Inst.backHomeCase = BackHomeCase.UPGRADE;
        SceneManager.LoadScene("Main");
    }

    //-------------------------------------------------------popup, btn------------------------------

    public void Reborn() {
        // Restores the round: the cube returns to its base spot, the timer empties, the attack
        // flag is cleared and the enemy last collided with is removed.
        isReborn = true;
        SingletonBase<PublicValue>.Inst.currentCube.transform.localPosition = new Vector3(0f, -0.2f, -0.5f);
        timeCircle.fillAmount = 0;
        SingletonBase<PublicValue>.Inst.isAttackedFromEnemy = false;
        if (SingletonBase<PublicValue>.Inst.colliderEnemy != null) {
            Destroy(SingletonBase<PublicValue>.Inst.colliderEnemy);
        }
        // Reloads the character's first texture frame, named CharacterName plus "0" under Ninja.
        Texture texture = Resources.Load("Ninja/" + myPlayer.CharacterName + "0") as Texture;
        Transform trans = player.transform.FindChild("Quad");
        trans.GetComponent<Renderer>().material.mainTexture = texture;
        // READY stops the timer in Update. The physics state is cleared and the player is returned
        // to currentCubePos.
        gameState = GameState.READY;
        playerCollider.isTrigger = false;
        player.GetComponent<Rigidbody>().velocity = Vector3.zero;
        player.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
        player.transform.localRotation = Quaternion.identity;
        player.transform.localPosition = SingletonBase<PublicValue>.Inst.currentCubePos;
    }

    public void DoubleCoin() {
        // Coins earned this round are already in the saved total, so adding the gain once more
        // doubles it. Stored 107 with gain 7 becomes 114, and the label reads "114(+14)".
        int coinNum = PlayerPrefs.GetInt("CoinNum") + int.Parse(getCoinLabel.text);
        getCoinLabel.text = (int.Parse(getCoinLabel.text) * 2).ToString();
        coinLabel.text = coinNum.ToString() + "(+" + getCoinLabel.text + ")";
        PlayerPrefs.SetInt("CoinNum", coinNum);
        // Shows the game-over panel again with the doubled amounts.
        GameOverUI();
    }
    
    public void RebornPopup() {        
        // Each popup method sets popupState first, then adds one popup instance under UIRoot.
        SingletonBase<PublicValue>.Inst.popupState = PopupState.REBORN;
        NGUITools.AddChild(UIRoot.gameObject, popupObj);
    }
    public void DoubleCoinPopup() {
        SingletonBase<PublicValue>.Inst.popupState = PopupState.DOUBLECOIN;
        NGUITools.AddChild(UIRoot.gameObject, popupObj);
    }
    public void ConnectErrorPopup() {
        SingletonBase<PublicValue>.Inst.popupState = PopupState.CONNECTERROR;
        NGUITools.AddChild(UIRoot.gameObject, popupObj);
    }
    public void Adfailed() {
        SingletonBase<PublicValue>.Inst.popupState = PopupState.ADFAILED;
        NGUITools.AddChild(UIRoot.gameObject, popupObj);
    }
    public void PopupOutOfAds() {
        SingletonBase<PublicValue>.Inst.popupState = PopupState.OUTOFADS;
        NGUITools.AddChild(UIRoot.gameObject, popupObj);
    }
}
