/*
 * Handles objects reaching the bottom trigger. Quad parents move up 18 units, Cube parents go to
 * MoveUpStair, enemies are destroyed, and the player is routed to a rewarded ad, a popup or the
 * game-over screen.
 */
using UnityEngine;

public class TriggerBottom : MonoBehaviour
{

    public bool isUseReborn;

    void OnTriggerEnter (Collider col)
    {
        if (col.gameObject.name == "Quad")
        {

            col.transform.parent.transform.localPosition += Vector3.up * 18;
        }
        if (col.gameObject.name == "Cube")
        {

            GameManager.Instance.MoveUpStair(col.transform.parent.gameObject);
        }

        if (col.gameObject.name == "Player")
        {
            // isUseReborn is set only here, so the rewarded ad is shown at most once for this
            // component while isReborn is true.
            if (GameManager.Instance.isReborn && !isUseReborn)
            {
                isUseReborn = true;
                UnityAdsHelper.Instance.ShowRewardedAd();
                return;
            }

            // The labels are parsed with int.Parse, which throws on non-numeric text. A score of
            // 31 without isReborn opens the reborn popup, while a score of 30 falls through to the
            // coin check.
            if (int.Parse(GameManager.Instance.scoreLabel.text) > 30 && !GameManager.Instance.isReborn)
            {
                GameManager.Instance.RebornPopup();
            }
            else if (int.Parse(GameManager.Instance.getCoinLabel.text) >= 1)
            {
                GameManager.Instance.DoubleCoinPopup();
            }
            else
            {
                GameManager.Instance.GameOverUI();
            }
        }

        if (col.gameObject.name == "EnemyNormal")
        {
            Destroy(col.transform.parent.gameObject);
        }
        if (col.gameObject.name == "EnemyGold")
        {
            Destroy(col.transform.parent.gameObject);
        }
    }
}
