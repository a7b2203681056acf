/*
 * Shows the rewarded video ad and routes each outcome to the UI manager of the active scene:
 * MainUIManager in the Main scene and GameManager in any other. Callers reach it through a lazily
 * cached instance found on the UnityAdsManager object.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class UnityAdsHelper : MonoBehaviour {

	public AudioClip click;
	private static UnityAdsHelper m_Instance;

	public static UnityAdsHelper Instance
	{
		get
		{
			// Found once and cached; the scene must contain a UnityAdsManager object carrying this
			// component.
			if(m_Instance == null)
			{
				m_Instance = GameObject.Find("UnityAdsManager").GetComponent<UnityAdsHelper>();
			}
			return m_Instance;
		}
	}

	public GameObject popupObj;

	public void ShowRewardedAd()
	{
		// The offline check runs first, so no show is attempted without a connection.
		if (Application.internetReachability == NetworkReachability.NotReachable) 
		{
			Scene mScene = SceneManager.GetActiveScene();
			
			if(mScene.name == "Main") {
				MainUIManager.Instance.ConnectErrorPopup();
			} else {
				GameManager.Instance.ConnectErrorPopup();
			}
			
			return;
		} 

		if (Advertisement.IsReady("rewardedVideo"))
		{
			var options = new ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show("rewardedVideo", options);
		}
		else
		{
			Scene mScene = SceneManager.GetActiveScene();
			
			if(mScene.name == "Main") {
				MainUIManager.Instance.PopupOutOfAds();
			} else {
				GameManager.Instance.PopupOutOfAds();
			}
		}
	}

	private void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
		case ShowResult.Finished:
			Debug.Log("The ad was successfully shown.");

			Scene mScene = SceneManager.GetActiveScene();

			if(mScene.name == "Main") {
				MainUIManager.Instance.ClickViewMovie();
			} else {
				// Outside Main, the reward depends on popupState. After REBORN, a coin count of at
				// least 1 leads to the double-coin offer, and anything less goes straight to game
				// over. After DOUBLECOIN, the coins are doubled. The label text must be an integer
				// string, or int.Parse throws.
				if(SingletonBase<PublicValue>.Inst.popupState == PopupState.REBORN)
				{
					if(int.Parse(GameManager.Instance.getCoinLabel.text) >= 1)
					{
						GameManager.Instance.DoubleCoinPopup();
					}
					else {
						GameManager.Instance.GameOverUI();
					}
				}
				else if(SingletonBase<PublicValue>.Inst.popupState == PopupState.DOUBLECOIN) {
					GameManager.Instance.DoubleCoin();
				}
			}
			break;
		// Skipping grants nothing and shows no popup.
		case ShowResult.Skipped:
			Debug.Log("The ad was skipped before reaching the end.");
			break;
		case ShowResult.Failed:
			
			Scene mScene2 = SceneManager.GetActiveScene();
			
			if(mScene2.name == "Main") {
				MainUIManager.Instance.Adfailed();
			} else {
				GameManager.Instance.Adfailed();
			}
			Debug.LogError("The ad failed to be shown.");
			break;
		}
	}
}
