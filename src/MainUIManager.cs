/*
 * Runs the main menu screen with NGUI widgets. On Start it creates fresh PlayerPrefs save data if
 * "GateTime" is empty, then fills the high score, coin and gate labels and draws the selected
 * ninja with its level ring and stat panels. Button handlers change PlayerPrefs keys and then
 * redraw the screen by reading those keys back through ChangeCoinNum and SetLevel. The curtain's
 * local y position is shared state for the panel on show: -330 when closed, 370 when open. Each
 * popup is created right after PublicValue.Inst.popupState is set.
 */
using UnityEngine;
using System.Collections;

public class MainUIManager : MonoBehaviour {

	static MainUIManager m_Instance;

	/// <summary>
	/// Finds the instance lazily on first access by looking up the "UI Root" object. If no object
	/// has that name, GameObject.Find returns null and the GetComponent call throws.
	/// </summary>
	public static MainUIManager Instance {
		get{
			if(m_Instance==null){
				m_Instance = GameObject.Find("UI Root").GetComponent<MainUIManager>();
			}
			return m_Instance;
		}
	}

	// My Ninja
	public GameObject flyNinja;
	public GameObject myNinja;
	public GameObject ninjaInfo;
	/// <summary>
	/// Replaced by a new CPlayer on every SetLevel call. The handlers read CharacterID and
	/// CharacterLevel from whichever instance is current.
	/// </summary>
	CPlayer myPlayer;

	// Top Bar
	public UILabel highScoreLabel;
	public UILabel goldLabel;
	public UILabel ticketLabel;

	// Curtain
	public GameObject curtain;
	public GameObject coinShop;

	// My Ninja
	public GameObject title;
	public GameObject btnGet;
	public UIButton btnPlay;

	// Gate
	public UILabel gateNum;
	public UILabel gateTimeLabel;

	// Level
	public GameObject levelGroup;
	public UILabel levelLabel;
	public UISprite levelCircle;
	public GameObject btnUpgrade;
	public GameObject fxLevelUp;

	// Popup
	public GameObject popupObj;

	// Up Panel
	public GameObject upPanel;
	public GameObject coin2D;

	// NinJa Info
	public Transform leftInfo;
	public Transform rightInfo;

	// AudioClip
	public AudioClip hookasee;
	public AudioClip moveWhick;
	public AudioClip moveShook;
	public AudioClip click;
	public AudioClip upgradeSfx;
	
	void Start () {
		// PlayerPrefs.GetString returns the empty string for a missing key, so a first launch
		// takes the empty-string branch and seeds the save.
		if(PlayerPrefs.GetString("GateTime")==null || PlayerPrefs.GetString("GateTime")==string.Empty ){ ResetSave(); }

		myPlayer = new CPlayer();
		highScoreLabel.text  = PlayerPrefs.GetInt("HighScore").ToString();
		ChangeCoinNum();
		if(TableValue.Inst.UnlockCharacter()==false){
			myPlayer.CharacterID = 0;
		}

		// Set Game Rule
		CGate.Inst.CalculatePlusGate(gateNum, gateTimeLabel);

		// Set Ninja, level
		SetLevel();
		myNinja.GetComponent<UISprite>().spriteName = "ninjaBig" + PlayerPrefs.GetInt("CharacterID");
		myNinja.GetComponent<UISprite>().MakePixelPerfect();
		myNinja.transform.localScale = new Vector3(1.3f, 1.3f, 1);

		// When returning from another scene the intro is skipped. SIMPLE puts the curtain down at
		// -330, and UPGRADE puts it up at 370 with the ninja info showing. NOTHING plays the intro
		// through LateStart.
		if(PublicValue.Inst.backHomeCase!=BackHomeCase.NOTHING)
		{
			flyNinja.SetActive(false);
			myNinja.SetActive(true);
			title.GetComponent<TweenScale>().enabled = false;
			title.transform.localScale = Vector3.one;
			if(PublicValue.Inst.backHomeCase==BackHomeCase.SIMPLE)
			{
				curtain.transform.localPosition = new Vector3(0,-330,0);
			}
			else if(PublicValue.Inst.backHomeCase == BackHomeCase.UPGRADE){
				curtain.transform.localPosition = new Vector3(0,370,0);
				ninjaInfo.SetActive(true);
			}
		}
		else{
			StartCoroutine(LateStart());
		}
	}

	/// <summary>
	/// Shows the flying ninja, plays its sound after 0.6 s, then schedules the curtain drop 4 s
	/// later, about 4.6 s after Start.
	/// </summary>
	IEnumerator LateStart(){
		flyNinja.SetActive(true);
		yield return new WaitForSeconds(0.6f);
		AudioMgr.Inst.PlaySfx(flyNinja.transform.position, moveShook);
		Invoke("FirstCurtainUp",4);
	}

	void FirstCurtainUp(){
		// Slides the curtain down to the closed position y = -330 over 0.3 s.
		TweenPosition tp = TweenPosition.Begin(curtain, 0.3f, new Vector3(0,-330,-300));
		tp.method = UITweener.Method.EaseOut;
		AudioMgr.Inst.PlaySfx(curtain.transform.position ,moveWhick);
	}

	/// <summary>
	/// Seeds a new save: 10 coins, level and exp 0 for each character index from 0 to
	/// ninjaKindCount-1, and three unlock flags cleared. The gate count starts full, and GateTime
	/// is stamped with the current time.
	/// </summary>
	void ResetSave(){
		PlayerPrefs.SetInt("HighScore", 0);
		PlayerPrefs.SetInt("CharacterID" , 0);
		PlayerPrefs.SetInt("CoinNum", 10);
		for(int i=0;i<PublicValue.ninjaKindCount;i++){
			PlayerPrefs.SetInt("Level"+i,0);
			PlayerPrefs.SetInt("Exp"+i, 0);
		}
		PlayerPrefs.SetInt("Character1Unlock", 0);
		PlayerPrefs.SetInt("Character2Unlock", 0);
		PlayerPrefs.SetInt("Character3Unlock", 0);
		PlayerPrefs.SetInt("GateNum",PublicValue.maxGateNum);
		PlayerPrefs.SetString("GateTime",System.DateTime.Now.ToString());
	}

	/// <summary>
	/// Only ever enables Play. It leaves the button as it is when the character is locked.
	/// </summary>
	public void ShowPlayButton(){
		if(TableValue.Inst.UnlockCharacter()){
			btnPlay.isEnabled = true;
		}
	}

	/// <summary>
	/// Main redraw routine. A locked character gets its unlock price and stat ranges, and the
	/// method returns early. An unlocked character gets the Play state, the level label and ring,
	/// and the upgrade controls.
	/// </summary>
	void SetLevel(){
		myPlayer =new CPlayer();
		if(TableValue.Inst.UnlockCharacter()==false){
			ShowHidePlayerInfo(false);
			// btnGet
			btnGet.transform.FindChild("Label").GetComponent<UILabel>().text = TableValue.Inst.UnlockCharacterCoin().ToString();

			SetInfo();
			return;
		}
		else{
			ShowHidePlayerInfo(true);
		}

  		// Compares label text, so the result depends on what CalculatePlusGate or ClickViewMovie
  		// last wrote into gateNum.
  		if(gateNum.text=="0"){
			btnPlay.isEnabled = false;
		}else{
			btnPlay.isEnabled = true;
		}

		// Level 0 is shown and treated as level 1 from here on, including for the stat lookups in
		// SetInfo.
		if(myPlayer.CharacterLevel==0){
			myPlayer.CharacterLevel=1;
		}
		if(myPlayer.CharacterLevel<10)
		{
			levelLabel.text = myPlayer.CharacterLevel.ToString();
			levelCircle.fillAmount = myPlayer.ExpFillAmount();
			// A full ring means the exp for this level is complete. The label turns dark red and
			// the paid upgrade button appears, priced for the current level.
			if(levelCircle.fillAmount == 1){
				levelLabel.color = new Color(165/255f,0,0);
				ShowLevelUpButton();
			}else{
				// Hides the upgrade button that ShowHidePlayerInfo turned on, so it only stays
				// visible when the ring is full.
				btnUpgrade.SetActive(false);
				levelLabel.color = Color.white;
			}
		} else{
			levelLabel.text = "MAX";
			levelLabel.color = new Color(255,255,255);
			levelCircle.fillAmount = 1;
		}

		SetInfo();
	}

	/// <summary>
	/// A true argument means the character is unlocked. The Get button always shows the opposite of
	/// the level group. A locked ninja is tinted black, and the upgrade button is kept off at level
	/// 10 or above.
	/// </summary>
	void ShowHidePlayerInfo(bool active){
		levelGroup.SetActive(active);
		if(myPlayer.CharacterLevel<10){
			btnUpgrade.SetActive(active);
		}
		else{
			btnUpgrade.SetActive(false);
		}
		btnGet.SetActive(!active);
		btnPlay.isEnabled = active;
		if(active){
			myNinja.GetComponent<UISprite>().color = Color.white;
		} else{
			myNinja.GetComponent<UISprite>().color = Color.black;
		}
	}

	/// <summary>
	/// Unlocked characters show each stat as current/level-10 value. Locked ones show a level 0 to
	/// level 10 range. The bracket codes are NGUI colour tags, and [-] restores the previous
	/// colour. Time endurance is multiplied by 10 for display, so values of 1.5 and 3 show as
	/// "15/30".
	/// </summary>
	void SetInfo(){
		if(TableValue.Inst.UnlockCharacter()){
			leftInfo.FindChild("Label0").GetComponent<UILabel>().text = TableValue.Inst.GoldChance(myPlayer.CharacterID, myPlayer.CharacterLevel).ToString()+"[ff7d7d]/[-][ff0000]"+TableValue.Inst.GoldChance(myPlayer.CharacterID, 10).ToString();
			leftInfo.FindChild("Label1").GetComponent<UILabel>().text = TableValue.Inst.EnemyChance(myPlayer.CharacterID, myPlayer.CharacterLevel).ToString()+"[ff7d7d]/[-][ff0000]"+TableValue.Inst.EnemyChance(myPlayer.CharacterID, 10).ToString();
			leftInfo.FindChild("Label2").GetComponent<UILabel>().text = TableValue.Inst.GoldEnemyChance(myPlayer.CharacterID, myPlayer.CharacterLevel).ToString()+"[ff7d7d]%";
			leftInfo.FindChild("Label3").GetComponent<UILabel>().text = (TableValue.Inst.TimeEndurance(myPlayer.CharacterID, myPlayer.CharacterLevel)*10).ToString()+"[ff7d7d]/[-][ff0000]"+(TableValue.Inst.TimeEndurance(myPlayer.CharacterID, 10)*10).ToString();
		}else{
			leftInfo.FindChild("Label0").GetComponent<UILabel>().text = TableValue.Inst.GoldChance(myPlayer.CharacterID, 0).ToString()+"[ff7d7d]~[-]"+TableValue.Inst.GoldChance(myPlayer.CharacterID, 10).ToString();
			leftInfo.FindChild("Label1").GetComponent<UILabel>().text = TableValue.Inst.EnemyChance(myPlayer.CharacterID, 0).ToString()+"[ff7d7d]~[-]"+TableValue.Inst.EnemyChance(myPlayer.CharacterID, 10).ToString();
			leftInfo.FindChild("Label2").GetComponent<UILabel>().text = TableValue.Inst.GoldEnemyChance(myPlayer.CharacterID, 0).ToString()+"[ff7d7d]~[-]"+TableValue.Inst.GoldEnemyChance(myPlayer.CharacterID, 10).ToString()+"[ff7d7d]%";
			leftInfo.FindChild("Label3").GetComponent<UILabel>().text = (TableValue.Inst.TimeEndurance(myPlayer.CharacterID, 0)*10).ToString()+"[ff7d7d]~[-]"+(TableValue.Inst.TimeEndurance(myPlayer.CharacterID, 10)*10).ToString();
		}
	}
	
	void ShowLevelUpButton(){
		btnUpgrade.SetActive(true);
		// The price is looked up for the current level, before any increment, so it is the cost of
		// reaching the next level.
		string coinNum = TableValue.Inst.LevelUpCoin(myPlayer.CharacterID, myPlayer.CharacterLevel).ToString();
		btnUpgrade.transform.FindChild("Label").GetComponent<UILabel>().text = coinNum;
		SetUpgradeInfo();
	}

	/// <summary>
	/// Fills the right panel with current&gt;next values, looked up at CharacterLevel and
	/// CharacterLevel+1.
	/// </summary>
	void SetUpgradeInfo(){
		rightInfo.FindChild("Label0").GetComponent<UILabel>().text = TableValue.Inst.GoldChance(myPlayer.CharacterID, myPlayer.CharacterLevel).ToString()+"[ff7d7d]>[-][ff0000]"+TableValue.Inst.GoldChance(myPlayer.CharacterID, myPlayer.CharacterLevel+1).ToString();
		rightInfo.FindChild("Label1").GetComponent<UILabel>().text = TableValue.Inst.EnemyChance(myPlayer.CharacterID, myPlayer.CharacterLevel).ToString()+"[ff7d7d]>[-][ff0000]"+TableValue.Inst.EnemyChance(myPlayer.CharacterID, myPlayer.CharacterLevel+1).ToString();
		rightInfo.FindChild("Label2").GetComponent<UILabel>().text = TableValue.Inst.GoldEnemyChance(myPlayer.CharacterID, myPlayer.CharacterLevel).ToString()+"[ff7d7d]>[-][ff0000]"+TableValue.Inst.GoldEnemyChance(myPlayer.CharacterID, myPlayer.CharacterLevel+1).ToString();
		rightInfo.FindChild("Label3").GetComponent<UILabel>().text = (TableValue.Inst.TimeEndurance(myPlayer.CharacterID, myPlayer.CharacterLevel)*10).ToString()+"[ff7d7d]>[-][ff0000]"+(TableValue.Inst.TimeEndurance(myPlayer.CharacterID, myPlayer.CharacterLevel+1)*10).ToString();
	}

	void ChangeCoinNum(){
		goldLabel.text = PlayerPrefs.GetInt("CoinNum").ToString();
	}
	
	public void ClickUpgrade(){
		AudioMgr.Inst.PlaySfx(curtain.transform.position, click);
		// Rejects only levels above 10. At level 10, SetLevel never shows the upgrade button.
		if(myPlayer.CharacterLevel>10){
			print("Error : Level Over 10!");
			return;
		}
		
		// When coins are short, the NEEDCOIN popup is shown instead and nothing is spent.
		if(PlayerPrefs.GetInt("CoinNum")<TableValue.Inst.LevelUpCoin(myPlayer.CharacterID, myPlayer.CharacterLevel)){
			PublicValue.Inst.popupState = PopupState.NEEDCOIN;
			NGUITools.AddChild(this.gameObject, popupObj);
			return;
		}
		btnUpgrade.SetActive(false);
		// The cost must be read before CharacterLevel++ so the price matches the level being left.
		// For example, 50 coins and a cost of 30 store 20.
		int tempNum = PlayerPrefs.GetInt("CoinNum")-TableValue.Inst.LevelUpCoin(myPlayer.CharacterID, myPlayer.CharacterLevel);
		PlayerPrefs.SetInt("CoinNum", tempNum);
		ChangeCoinNum();
		myPlayer.CharacterLevel++;
		myPlayer.CurrentExp = 0;
		StartCoroutine(LevelUpEffect());
	}

	/// <summary>
	/// Plays the level-up effect, about 2 s in all. The particle is placed 100 units toward the
	/// camera, and the ninja tweens to black for 1 s and then resets. A brightened clone fades out
	/// over 1 s and is destroyed, and SetLevel then redraws at the new level.
	/// </summary>
	IEnumerator LevelUpEffect(){
		AudioMgr.Inst.PlaySfx(Vector3.zero, upgradeSfx);
		GameObject fx = NGUITools.AddChild(this.gameObject, fxLevelUp);
		fx.transform.localPosition = myNinja.transform.localPosition - Vector3.forward*100;

		TweenColor tc = TweenColor.Begin(myNinja, 1.0f, Color.black);
		tc.Play();
		yield return new WaitForSeconds(1);
		tc.ResetToBeginning();

		GameObject copyNinja =  NGUITools.AddChild(this.gameObject,myNinja);
		copyNinja.transform.localPosition = myNinja.transform.localPosition;
		copyNinja.transform.localScale = new Vector3(1.3f, 1.3f, 1);
		copyNinja.GetComponent<UISprite>().depth = 0;
		copyNinja.GetComponent<UISprite>().Bright(true);
		TweenAlpha ta = TweenAlpha.Begin(copyNinja, 1, 0.0f);
		ta.method = UITweener.Method.EaseIn;
		yield return new WaitForSeconds(1);
		Destroy(copyNinja);
		SetLevel();
		yield return null;
	}

	/// <summary>
	/// Called when the intro jump ends. It swaps the flying sprite for the standing one and plays
	/// hookasee on a new "Sfx" object.
	/// </summary>
	public void FinishNinjaJump(){
		flyNinja.SetActive(false);
		myNinja.SetActive(true);
		GameObject myObject = new GameObject("Sfx");
		AudioSource myAudioSource = myObject.AddComponent<AudioSource>();
		myAudioSource.clip = hookasee;
		myAudioSource.Play();
	}

	public void ClickPlay(){
		AudioMgr.Inst.PlaySfx(curtain.transform.position, click);
		// GateTime is rewritten only when a gate is spent from a full count. Spending from a
		// partial count leaves the existing timestamp as it is.
		if(PlayerPrefs.GetInt("GateNum") == PublicValue.maxGateNum){
			PlayerPrefs.SetString("GateTime",System.DateTime.Now.ToString());
		}

		// Decrements the stored count and loads the InGame scene.
		int tempNum =PlayerPrefs.GetInt("GateNum")-1;
		PlayerPrefs.SetInt("GateNum",tempNum);
		UnityEngine.SceneManagement.SceneManager.LoadScene("InGame");
	}

	/// <summary>
	/// Adds 5 gates, so 2 becomes 7. The gate label is set to that number and the timer label to
	/// "MAX", and Play is enabled.
	/// </summary>
	public void ClickViewMovie(){
		gateNum.color = Color.white;
		TweenColor.Begin(gateNum.transform.parent.gameObject, 0.4f, Color.white);

		int tempNum =PlayerPrefs.GetInt("GateNum")+5;
		PlayerPrefs.SetInt("GateNum",tempNum);
		gateNum.text = tempNum.ToString();
		gateTimeLabel.text ="MAX";

		btnPlay.isEnabled = true;
	}

	public void ClickNinja(){
		AudioMgr.Inst.PlaySfx(curtain.transform.position, click);
		// The whoosh plays only if the curtain is not already at the open position.
		if(curtain.transform.localPosition.y != 370){
			AudioMgr.Inst.PlaySfx(curtain.transform.position ,moveWhick);
		}
		// Opens the curtain to y = 370 and shows the ninja panel in place of the coin shop.
		TweenPosition tp = TweenPosition.Begin(curtain, 0.3f, new Vector3(0,370,-300));
		tp.method = UITweener.Method.EaseOut;
		tp.delay = 0;

		ninjaInfo.SetActive(true);
		myNinja.SetActive(true);
		coinShop.SetActive(false);
	}

	/// <summary>
	/// Opens the curtain in the same way as ClickNinja, but shows the coin shop and hides the ninja
	/// and its info.
	/// </summary>
	public void ClickCoinShop(){
		AudioMgr.Inst.PlaySfx(curtain.transform.position, click);
		if(curtain.transform.localPosition.y != 370){
			AudioMgr.Inst.PlaySfx(curtain.transform.position ,moveWhick);
		}
		TweenPosition tp = TweenPosition.Begin(curtain, 0.3f, new Vector3(0,370,-300));
		tp.method = UITweener.Method.EaseOut;
		tp.delay = 0;

		ninjaInfo.SetActive(false);
		myNinja.SetActive(false);
		coinShop.SetActive(true);
	}

	/// <summary>
	/// Drops the curtain to y = -330. The whoosh plays only if it is not already there.
	/// </summary>
	public void ClickClose(){
		AudioMgr.Inst.PlaySfx(curtain.transform.position, click);
		if(curtain.transform.localPosition.y != -330){
			AudioMgr.Inst.PlaySfx(curtain.transform.position ,moveWhick);
		}
		TweenPosition tp = TweenPosition.Begin(curtain, 0.3f, new Vector3(0,-330,-300));
		tp.method = UITweener.Method.EaseOut;
		tp.delay = 0;
	}

	public void ClickCoin(GameObject obj){
		AudioMgr.Inst.PlaySfx(curtain.transform.position, click);
		// The pack index is the fourth character of the button name, so "Btn2" gives 2. This
		// matches the "Grid/Btn" path used in ShowCoinUp, and a name whose fourth character is not
		// a digit makes int.Parse throw.
		PublicValue.Inst.ClickedCoinButtonNumber = int.Parse(obj.name.Substring(3,1));
		PublicValue.Inst.popupState = PopupState.CONFIRMPRICE;
		NGUITools.AddChild(this.gameObject, popupObj);
	}

	/// <summary>
	/// Steps to the next character, wrapping with modulo: with 4 kinds, ID 3 becomes 0. The old
	/// sprite's clone slides to -550, and the new ninja starts 550 to the right and tweens to x =
	/// 0.
	/// </summary>
	public void ClickChangeRight(){
		AudioMgr.Inst.PlaySfx(curtain.transform.position, click);

		CopyMyNinja(true);
		int tempNum = (PlayerPrefs.GetInt("CharacterID")+1)%PublicValue.ninjaKindCount;
		ChangeMyNinja(tempNum);
		myNinja.transform.localPosition += Vector3.right*550;
		MoveToCenterMyNinja();
	}

	public void ClickChangeLeft(){
		AudioMgr.Inst.PlaySfx(curtain.transform.position, click);

		CopyMyNinja(false);
		int tempNum;
		// Stepping left from 0 wraps to the last index. Any other ID just decrements, and the
		// modulo then leaves it unchanged.
		if(PlayerPrefs.GetInt("CharacterID")==0){
			tempNum = PublicValue.ninjaKindCount-1;
		}else{
			tempNum = (PlayerPrefs.GetInt("CharacterID")-1)%PublicValue.ninjaKindCount;
		}
		ChangeMyNinja(tempNum);
		myNinja.transform.localPosition -= Vector3.right*550;
		MoveToCenterMyNinja();
	}

	public void ClickGetNinJa(){
		AudioMgr.Inst.PlaySfx(curtain.transform.position, click);
		if(PlayerPrefs.GetInt("CoinNum")>=TableValue.Inst.UnlockCharacterCoin()){
			// Writes the same "Character<n>Unlock" key format that ResetSave clears for IDs 1 to
			// 3, then deducts the unlock price.
			PlayerPrefs.SetInt("Character"+myPlayer.CharacterID+"Unlock",1); 
			int tempNum = PlayerPrefs.GetInt("CoinNum")-TableValue.Inst.UnlockCharacterCoin();
			PlayerPrefs.SetInt("CoinNum",tempNum);
			ChangeCoinNum();
			StartCoroutine(UnlockEffect());
		}
		else{
			PublicValue.Inst.popupState = PopupState.NEEDCOIN;
			NGUITools.AddChild(this.gameObject, popupObj);
		}
	}

	/// <summary>
	/// Same sequence as LevelUpEffect without the black tint. It ends in SetLevel, which now sees
	/// the character as unlocked and shows the level controls.
	/// </summary>
	IEnumerator UnlockEffect(){
		AudioMgr.Inst.PlaySfx(Vector3.zero, upgradeSfx);
		GameObject fx = NGUITools.AddChild(this.gameObject, fxLevelUp);
		fx.transform.localPosition = myNinja.transform.localPosition - Vector3.forward*100;

		yield return new WaitForSeconds(1);

		GameObject copyNinja =  NGUITools.AddChild(this.gameObject,myNinja);
		copyNinja.transform.localPosition = myNinja.transform.localPosition;
		copyNinja.transform.localScale = new Vector3(1.3f, 1.3f, 1);
		copyNinja.GetComponent<UISprite>().depth = 0;
		copyNinja.GetComponent<UISprite>().Bright(true);
		TweenAlpha ta = TweenAlpha.Begin(copyNinja, 1, 0.0f);
		ta.method = UITweener.Method.EaseIn;
		yield return new WaitForSeconds(1);
		Destroy(copyNinja);
		SetLevel();
	}

	/// <summary>
	/// A clone of the current sprite slides off the opposite side of the screen. It is destroyed
	/// after 0.3 s, matching the tween length.
	/// </summary>
	void CopyMyNinja(bool isRight){
		GameObject copyNinja =  NGUITools.AddChild(this.gameObject,myNinja);
		copyNinja.transform.localPosition = myNinja.transform.localPosition;
		copyNinja.transform.localScale = myNinja.transform.localScale;

		Vector3 endPos = myNinja.transform.localPosition;
		if(isRight){
			endPos.x = -550;
		}else{
			endPos.x = 550;
		}
		TweenPosition tp = TweenPosition.Begin(copyNinja, 0.3f, endPos);
		tp.method = UITweener.Method.EaseOut;
		Destroy(copyNinja, 0.3f);
	}

	/// <summary>
	/// Saves the new ID first, because the sprite name and SetLevel both depend on the stored
	/// CharacterID.
	/// </summary>
	void ChangeMyNinja(int idNum){
		PlayerPrefs.SetInt("CharacterID" , idNum);
		myNinja.GetComponent<UISprite>().spriteName = "ninjaBig"+ idNum;
		myNinja.GetComponent<UISprite>().MakePixelPerfect();
		myNinja.transform.localScale = new Vector3(1.3f, 1.3f, 1);
		SetLevel();
		myPlayer.SetPlayer();
	}

	void MoveToCenterMyNinja(){
		Vector3 endPos = myNinja.transform.localPosition;
		endPos.x = 0;
		TweenPosition tp = TweenPosition.Begin(myNinja, 0.3f, endPos);
		tp.method = UITweener.Method.EaseOut;
	}

	public void PlusCoin(){
		// Buys the product at the index ClickCoin saved. PlusCoinResult credits coins using that
		// same index, so it must not change between the purchase and the result.
		InApp inapp = transform.root.FindChild("UnityIAP").GetComponent<InApp>();
		inapp.BuyProductID(InApp.productId[PublicValue.Inst.ClickedCoinButtonNumber]);
	}

	public void PlusCoinResult(){
		// Adds the amount TableValue gives for the chosen pack to the stored coins, then updates
		// the label.
		int tempNum = PlayerPrefs.GetInt("CoinNum")+ TableValue.Inst.PlusCoin(PublicValue.Inst.ClickedCoinButtonNumber);
		PlayerPrefs.SetInt("CoinNum" , tempNum);
		ChangeCoinNum();
		StartCoroutine(ShowCoinUp());
	}

	/// <summary>
	/// Spawns 29 coins (i from 1 to 29), one every 0.03 s. Each bursts to a random offset of -150
	/// to 149 around the pack button over 0.4 s.
	/// </summary>
	IEnumerator ShowCoinUp(){
		Vector3 startPos = coinShop.transform.FindChild("Grid/Btn"+PublicValue.Inst.ClickedCoinButtonNumber).position;
		for(int i=1;i<30;i++){	
			GameObject curCoin = NGUITools.AddChild(upPanel, coin2D);
			curCoin.transform.position = startPos;
			float randomX = curCoin.transform.localPosition.x + Random.Range(-150,150);
			float randomY = curCoin.transform.localPosition.y + Random.Range(-150,150);
			TweenPosition tp = TweenPosition.Begin(curCoin, 0.4f, new Vector3(randomX, randomY, 0));
			tp.method = UITweener.Method.EaseIn;
			StartCoroutine(ShowCoinUp_(curCoin));
			yield return new WaitForSeconds(0.03f);
		}
	}

	/// <summary>
	/// Starts after the 0.4 s burst. The coin flies to (241, 243, 0) over 0.7 s and is destroyed
	/// when the tween ends.
	/// </summary>
	IEnumerator ShowCoinUp_(GameObject curCoin){
		Vector3 endPos = new Vector3(241,243,0);
		yield return new WaitForSeconds(0.4f);
		TweenPosition tp = TweenPosition.Begin(curCoin, 0.7f, endPos);
		tp.method = UITweener.Method.EaseInOut;
		Destroy(curCoin, 0.7f);
	}

	public void ConnectErrorPopup(){
		PublicValue.Inst.popupState = PopupState.CONNECTERROR;
		NGUITools.AddChild(this.gameObject, popupObj);
	}

	public void Adfailed(){
		PublicValue.Inst.popupState = PopupState.ADFAILED;
		NGUITools.AddChild(this.gameObject, popupObj);
	}

	/// <summary>
	/// On Android, each release of the Escape key opens another back-button popup.
	/// </summary>
	void Update(){
		if (Application.platform == RuntimePlatform.Android) {
			if(Input.GetKeyUp(KeyCode.Escape)){
				PublicValue.Inst.popupState = PopupState.BACKBUTTONMAIN;
				NGUITools.AddChild(this.gameObject, popupObj);
			}
		}
	}

	public void PopupOutOfAds(){
		PublicValue.Inst.popupState = PopupState.OUTOFADS;
		NGUITools.AddChild(this.gameObject, popupObj);
	}
}
