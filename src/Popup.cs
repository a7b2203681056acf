using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The popup prefab. At start it shows the message for PublicValue.popupState in its "Label" child;
/// OK and Cancel close it and do what that state asks.
/// </summary>
public class Popup : MonoBehaviour {

	PopupState state;

	void Start () {
		state = PublicValue.Inst.popupState;
		transform.FindChild("Label").GetComponent<UILabel>().text = Message();
	}

	string Message(){
		switch(state){
		case PopupState.NEEDCOIN: return "Not enough coins.";
		case PopupState.CONFIRMPRICE:
			int num = PublicValue.Inst.ClickedCoinButtonNumber;
			return "Buy " + TableValue.Inst.PlusCoin(num) + " coins for " + TableValue.Inst.CoinTier(num) + "?";
		case PopupState.BACKBUTTONMAIN: return "Quit the game?";
		case PopupState.BACKBUTTONINGAME: return "Leave this run and go home?";
		case PopupState.REBORN: return "Watch an ad to go on from here?";
		case PopupState.DOUBLECOIN: return "Watch an ad to double this run's coins?";
		case PopupState.CONNECTERROR: return "No internet connection.";
		case PopupState.ADFAILED: return "The ad could not be shown.";
		default: return "No ads to show right now.";
		}
	}

	public void ClickOK(){
		Close(true);
	}

	public void ClickCancel(){
		Close(false);
	}

	void Close(bool ok){
		Destroy(gameObject);
		switch(state){
		case PopupState.CONFIRMPRICE:
			if(ok) MainUIManager.Instance.PlusCoin();
			break;
		case PopupState.BACKBUTTONMAIN:
			if(ok) Application.Quit();
			break;
		case PopupState.BACKBUTTONINGAME:
			if(ok) GameObject.Find("UI Root").GetComponent<UIPlayerControl>().PressBtnGomain();
			break;
		case PopupState.REBORN:
			// Declining goes on as UnityAdsHelper does after the reborn ad.
			if(ok){
				GameManager.Instance.Reborn();
			}else if(int.Parse(GameManager.Instance.getCoinLabel.text) >= 1){
				GameManager.Instance.DoubleCoinPopup();
			}else{
				GameManager.Instance.GameOverUI();
			}
			break;
		case PopupState.DOUBLECOIN:
			if(ok) UnityAdsHelper.Instance.ShowRewardedAd();
			else GameManager.Instance.GameOverUI();
			break;
		case PopupState.CONNECTERROR:
		case PopupState.ADFAILED:
		case PopupState.OUTOFADS:
			// In the InGame scene these follow a fall, so the run still ends.
			if(SceneManager.GetActiveScene().name == "InGame") GameManager.Instance.GameOverUI();
			break;
		}
	}
}
