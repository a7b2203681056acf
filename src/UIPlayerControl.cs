/*
 * Drives the player character from on-screen buttons or the comma, period and slash keys. Each
 * press sets shared attack flags in PublicValue, then MoveUpPlayer steps the player one unit up
 * and one unit sideways, flips its facing and swaps the texture on its child Quad. After each
 * step, two delayed follow-ups run. IsWrongKick, 0.05 seconds later, ends the game if an attack
 * hit nothing. ChangeNinjaTexture restarts the skew animation and later sets a resting or falling
 * texture. The replay and home buttons update PlayerPrefs or PublicValue and then load another
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIPlayerControl : MonoBehaviour {
	public Transform playerTr;

	public GameObject bgUnit;

	CPlayer myPlayer;
	IEnumerator coroutine;
	/// <summary>
	/// Last frame index returned by randomNinjaNum, so two steps in a row never show the same pose.
	/// </summary>
	int lastNinjaNum = 0;

	/// <summary>
	/// Facing flag toggled by PressBtnTurn; MoveUpPlayer turns it into playerDirection +1 or -1.
	/// </summary>
	bool isPlayerRightDirection = true;

	void Awake() {
		
	}

	void Start() {
		myPlayer = new CPlayer();
		Texture ninjaText = Resources.Load("Ninja/" + myPlayer.CharacterName + "0") as Texture;
		Transform QuadTr = playerTr.FindChild("Quad");
		QuadTr.GetComponent<Renderer>().material.mainTexture = ninjaText;
	}

	void Update() {
		// The else-if chain fires at most one action per frame, even when several keys go down
		// together.
		if(Input.GetKeyDown(",")) {
			PressBtnTurn();
		} else if (Input.GetKeyDown(".")) {
			PressBtnUp();
		} else if (Input.GetKeyDown("/")) {
			PressBtnAttack();
		}
	}


	public void PressBtnTurn() {
		
		if(GameManager.Instance.gameState == GameState.GAMEOVER) {
			return;
		}
		SingletonBase<AudioMgr>.Inst.PlaySfx(playerTr.position, GameManager.Instance.moveTurn);

		if(isPlayerRightDirection) {
			isPlayerRightDirection = false;
		} else {
			isPlayerRightDirection = true;
		}

		// A turn is a plain move, so attack is cleared before stepping.
		SingletonBase<PublicValue>.Inst.isAttack = false;
		MoveUpPlayer();
	}
	
	public void PressBtnUp()
	{
		if(GameManager.Instance.gameState == GameState.GAMEOVER) {
			return;
		}
		SingletonBase<AudioMgr>.Inst.PlaySfx(playerTr.position, GameManager.Instance.moveFast);
		SingletonBase<PublicValue>.Inst.isAttack = false;
		MoveUpPlayer ();
	}
	
	public void PressBtnAttack()
	{
		SingletonBase<PublicValue>.Inst.isAttack = true;
		// Cleared here so that IsWrongKick, run 0.05 seconds after the step, treats the attack as
		// a miss unless isKickEnemy becomes true before then.
		SingletonBase<PublicValue>.Inst.isKickEnemy = false;
		MoveUpPlayer ();
	}
	
	public void PressBtnReplay()
	{
		// Example: a stored GateNum of 5 is written back as 4 before InGame reloads; when GateNum
		// equals maxGateNum, the current time is saved first.
		if(PlayerPrefs.GetInt("GateNum")== PublicValue.maxGateNum ) {
			PlayerPrefs.SetString("GateTime", DateTime.Now.ToString());
		}

		int setGateNum = PlayerPrefs.GetInt("GateNum") - 1;
		PlayerPrefs.SetInt("GateNum", setGateNum);

		SceneManager.LoadScene("InGame");
	}
	
	public void PressBtnGomain()
	{
		SingletonBase<PublicValue>.Inst.backHomeCase = BackHomeCase.SIMPLE;
		SceneManager.LoadScene("Main");
	}

	/// <summary>
	/// Runs after every step. It restarts SkewNinja, and after 0.2 seconds swaps the step frame for
	/// the resting frame with the same index (0 after an attack), unless the enemy hit the player.
	/// Another 0.1 seconds later, it shows the fall frame if the game ended meanwhile, for example
	/// through IsWrongKick at 0.05 seconds.
	/// </summary>
	IEnumerator ChangeNinjaTexture(int ranNinjaNum) {
		// Stopping the previous run keeps two skew loops from writing the shader value at once
		// when steps come faster than 0.6 seconds apart.
		if(coroutine != null) {
			StopCoroutine(coroutine);
		}
		coroutine = SkewNinja();
		StartCoroutine(coroutine);
		yield return new WaitForSeconds(0.2f);

		if(!SingletonBase<PublicValue>.Inst.isAttackedFromEnemy) {

			if(SingletonBase<PublicValue>.Inst.isAttack) {
				ranNinjaNum = 0;
			}

			Texture ninjaText = Resources.Load("Ninja/" + myPlayer.CharacterName + ranNinjaNum) as Texture;
			Transform QuadTr = playerTr.FindChild("Quad");
			QuadTr.GetComponent<Renderer>().material.mainTexture = ninjaText;
		}

		yield return new WaitForSeconds(0.1f);
		
		if(GameManager.Instance.gameState == GameState.GAMEOVER && !SingletonBase<PublicValue>.Inst.isAttackedFromEnemy) {
			Texture ninjaText = Resources.Load("Ninja/" + myPlayer.CharacterName + "_fall") as Texture;
			Transform QuadTr = playerTr.FindChild("Quad");
			QuadTr.GetComponent<Renderer>().material.mainTexture = ninjaText;
		}

		yield break;
	}

	IEnumerator SkewNinja() {
		Renderer HSkew = playerTr.FindChild("Quad").GetComponent<Renderer>();
		float currentSkew = 0.8f;


		for(int i=0; i<20; i++) {
			// Each pass keeps 73% of the skew: 0.8 becomes 0.584, then 0.426, and after 20 passes
			// about 0.0015, easing the lean back to nearly upright over 0.6 seconds.
			currentSkew = currentSkew + (-currentSkew*0.27f);
			HSkew.material.SetFloat("_HorizontalSkew", currentSkew);
			yield return new WaitForSeconds(0.03f);
		}

		yield break;
	}

	void MoveUpPlayer() {
		
		if(GameManager.Instance.gameState == GameState.GAMEOVER) {
			return;
		}
		
		// Any step moves the state to PLAY; the GAMEOVER check above keeps a lost game from
		// restarting.
		GameManager.Instance.gameState = GameState.PLAY;
		
		// CurrentExp grows by one per step but stops at MaxExp.
		if(myPlayer.MaxExp() > myPlayer.CurrentExp)
		{
			myPlayer.CurrentExp  = myPlayer.CurrentExp + 1;
		}
		
		if(isPlayerRightDirection) {
			SingletonBase<PublicValue>.Inst.playerDirection = 1;
			playerTr.localScale = Vector3.one;
		} else {
			SingletonBase<PublicValue>.Inst.playerDirection = -1;
			playerTr.localScale =  new Vector3(-1, 1, 1);
		}
		
		GameManager.Instance.MoveUpPlayer(SingletonBase<PublicValue>.Inst.playerDirection);
		
		// Moves one unit up and one unit toward the facing side; facing right, (x, y) becomes
		// (x+1, y+1).
		playerTr.localPosition += Vector3.up * 1f +(Vector3.right * SingletonBase<PublicValue>.Inst.playerDirection);
		
		int randNum;
		Texture ninjaText;
		if(!SingletonBase<PublicValue>.Inst.isAttack)
		{
			randNum = randomNinjaNum(3);
			ninjaText = Resources.Load("Ninja/" + myPlayer.CharacterName + randNum + "_") as Texture;
		}
		else
		{
			randNum = randomNinjaNum(2);
			ninjaText = Resources.Load("Ninja/" + myPlayer.CharacterName + randNum + "_attack") as Texture;
		}
		
		
		Transform QuadTr = playerTr.FindChild("Quad");
		QuadTr.GetComponent<Renderer>().material.mainTexture = ninjaText;
		// The Quad starts half a unit to the side and eases back to its rest offset over 0.15
		// seconds, so the step looks like a slide.
		QuadTr.localPosition = new Vector3(-0.5f, 0 , -0.5f);
		TweenPosition tween = TweenPosition.Begin(QuadTr.gameObject, 0.15f, new Vector3(0, 0, -0.5f));
		tween.method = UITweener.Method.EaseOut;

		StartCoroutine(ChangeNinjaTexture(randNum));
		
		Invoke("IsWrongKick", 0.05f);
	}

	int randomNinjaNum(int limitNum) {
		bool chkLastNum = false;
		int newNum = UnityEngine.Random.Range(0, limitNum);

		// Redraws until the value differs from the previous one; with limitNum 2 and a last value
		// of 1, only 0 can end the loop.
		while(!chkLastNum) {
			newNum = UnityEngine.Random.Range(0, limitNum);

			if(newNum != lastNinjaNum) {
				 break;
			}
		}

		lastNinjaNum = newNum;
		return newNum;
	}

	void IsWrongKick() {
		// A kick that hit nothing ends the game. The collider becomes a trigger so the body falls
		// through, and force and torque push it along the facing direction.
		if(SingletonBase<PublicValue>.Inst.isAttack && !SingletonBase<PublicValue>.Inst.isKickEnemy) {
			SingletonBase<AudioMgr>.Inst.PlaySfx(playerTr.position, GameManager.Instance.emptyKickBoing);
			GameManager.Instance.gameState = GameState.GAMEOVER;
			Rigidbody rBody = playerTr.GetComponent<Rigidbody>();
			playerTr.GetComponent<BoxCollider>().isTrigger = true;
			// The two negatives cancel, so the push is 100 along transform.right times
			// playerDirection.
			rBody.AddForce(-transform.right * SingletonBase<PublicValue>.Inst.playerDirection * -100 );
			rBody.AddTorque(transform.forward * SingletonBase<PublicValue>.Inst.playerDirection * -50);

			if(PlayerPrefs.GetInt("CharacterID") == 1) {
				SingletonBase<AudioMgr>.Inst.PlaySfx(playerTr.position, GameManager.Instance.playerFallWoman);
			} else {
				SingletonBase<AudioMgr>.Inst.PlaySfx(playerTr.position, GameManager.Instance.playerFallMan);
			} 
		}
	}
}
