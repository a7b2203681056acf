/*
 * Drives the Main scene through Example commands and checks the status line, the PlayerPrefs save
 * and the NGUI widgets reached through MainUIManager.Instance. Each test starts on a fresh
 * first-launch save. After a test edits the save, Reload loads Main again with a chosen return
 * case, which is how level, experience and ticket states are reached. Store and ad outcomes are
 * switched through static fields on UnityPurchasing and Advertisement.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

// What the Main scene does, run through the example host as a player would.
public class MainTests
{
    public MainTests() { Example.Start(); }

    static MainUIManager UI { get { return MainUIManager.Instance; } }

    // Loads Main again, as coming back to it does, with the save as it is now.
    static void Reload(BackHomeCase backHomeCase = BackHomeCase.NOTHING)
    {
        // Set before the load because Main reads it as it starts. SIMPLE shows the ninja at once
        // and UPGRADE opens the ninja panel, as IntroFliesInUnlessComingBack checks.
        PublicValue.Inst.backHomeCase = backHomeCase;
        SceneManager.LoadScene("Main");
        // A tenth of a second lets the new scene start before the test looks.
        Example.Run(0.1f);
    }

    static string Label(Transform parent, string path) { return parent.FindChild(path).GetComponent<UILabel>().text; }

    [Fact]
    public void FirstLaunchSeedsTheSaveAndShowsIt()
    {
        Assert.Equal((10, 5, 0, 1), (PlayerPrefs.GetInt("CoinNum"), PlayerPrefs.GetInt("GateNum"), PlayerPrefs.GetInt("CharacterID"), PlayerPrefs.GetInt("Level0")));
        Assert.NotEqual("", PlayerPrefs.GetString("GateTime"));
        Assert.StartsWith("Main | high 0 | coins 10 | tickets 5 MAX | ninja 0 level 1 exp 0.00", Example.Status());
        // The current and maximum stat, with NGUI colour tags between them.
        Assert.Equal("100[ff7d7d]/[-][ff0000]150", Label(UI.leftInfo, "Label0"));
        Assert.Equal("30[ff7d7d]/[-][ff0000]57", Label(UI.leftInfo, "Label3"));
    }

    [Fact]
    public void NextLaunchContinuesTheSavedGame()
    {
        // A fresh folder under the temp path, so the file-backed save starts empty and is removed
        // afterwards.
        string store = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString(), "PlayerPrefs.txt");
        try
        {
            Example.Start(store);
            Example.Command("ad");
            string gateTime = PlayerPrefs.GetString("GateTime");
            PlayerPrefs.Save();
            // Starting again from the same file keeps the ten tickets from the ad and the stored
            // GateTime.
            Example.Start(store);
            Assert.StartsWith("Main | high 0 | coins 10 | tickets 10 MAX", Example.Status());
            Assert.Equal(gateTime, PlayerPrefs.GetString("GateTime"));
        }
        finally { System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(store), true); }
    }

    [Fact]
    public void IntroFliesInUnlessComingBack()
    {
        Assert.True(UI.flyNinja.activeSelf && !UI.myNinja.activeSelf);
        Example.Command("wait 4.5");
        Assert.True(!UI.flyNinja.activeSelf && UI.myNinja.activeSelf && UI.btnPlay.isEnabled);
        Assert.Contains("curtain -1300", Example.Status());
        // The curtain slides from -1300 to -330 half a second after the intro ends.
        Assert.Contains("curtain -330", Example.Command("wait 0.5"));

        Reload(BackHomeCase.SIMPLE);
        Assert.True(!UI.flyNinja.activeSelf && UI.myNinja.activeSelf && !UI.ninjaInfo.activeSelf);
        // Coming back with SIMPLE skips the intro: the ninja is shown, its panel is closed, the
        // curtain is down at -330 and the title is at full size.
        Assert.Equal((-330f, 1f), (UI.curtain.transform.localPosition.y, UI.title.transform.localScale.x));
        Reload(BackHomeCase.UPGRADE);
        Assert.True(UI.ninjaInfo.activeSelf);
        Assert.Equal(370f, UI.curtain.transform.localPosition.y);
    }

    [Fact]
    public void ChangingNinjaWrapsAroundAndShowsLockedOnes()
    {
        string status = Example.Command("right");
        Assert.Equal(1, PlayerPrefs.GetInt("CharacterID"));
        Assert.Contains("ninja 1 locked, price 1820", status);
        Assert.Contains("play(off)", status);
        // A locked ninja shows as a black silhouette, with its stats as a range.
        Assert.Equal(Color.black, UI.myNinja.GetComponent<UISprite>().color);
        Assert.Equal("ninjaBig1", UI.myNinja.GetComponent<UISprite>().spriteName);
        Assert.Equal("140[ff7d7d]~[-]200", Label(UI.leftInfo, "Label0"));
        Example.Command("left");
        // Left from ninja 1 goes to 0 and then wraps to 3; right from 3 wraps back to 0.
        Assert.Contains("ninja 3 locked, price 5460", Example.Command("left"));
        Assert.Contains("ninja 0 level 1", Example.Command("right"));
        Assert.Equal(Color.white, UI.myNinja.GetComponent<UISprite>().color);
    }

    [Fact]
    public void UnlockChargesTheNinjaPriceOrAsksForCoins()
    {
        Example.Command("right");
        Assert.Contains("popup: Not enough coins.", Example.Command("get"));
        Example.Command("ok");
        PlayerPrefs.SetInt("CoinNum", 2000);
        Example.Command("get");
        // 2000 less the 1820 price leaves 180.
        Assert.Equal((180, 1), (PlayerPrefs.GetInt("CoinNum"), PlayerPrefs.GetInt("Character1Unlock")));
        string status = Example.Command("wait 2");
        Assert.Contains("coins 180", status);
        Assert.Contains("ninja 1 level 1", status);
        Assert.DoesNotContain("get", status);
    }

    [Fact]
    public void UpgradeChargesTheLevelPriceOrAsksForCoinsUpToMax()
    {
        PlayerPrefs.SetInt("Exp0", 5);
        Reload();
        Assert.Contains("exp 1.00, upgrade 5", Example.Status());
        Example.Command("upgrade");
        // The 10 coins less the price of 5 leave 5; the level goes up and experience restarts at
        // 0.
        Assert.Equal((5, 2, 0), (PlayerPrefs.GetInt("CoinNum"), PlayerPrefs.GetInt("Level0"), PlayerPrefs.GetInt("Exp0")));
        Assert.Contains("ninja 0 level 2 exp 0.00", Example.Command("wait 2"));

        PlayerPrefs.SetInt("Exp0", 15);
        Reload();
        // At level 2 a full bar costs more than the 5 coins left.
        Assert.Contains("popup: Not enough coins.", Example.Command("upgrade"));
        Assert.Equal(2, PlayerPrefs.GetInt("Level0"));

        PlayerPrefs.SetInt("Level0", 10);
        Reload();
        Assert.Contains("level MAX", Example.Status());
        Assert.Contains("upgrade: hidden", Example.Command("upgrade"));
    }

    [Fact]
    public void CurtainOpensOnTheNinjaOrTheShopAndCloses()
    {
        Assert.Contains("curtain 370, info 100/150", Example.Command("ninja"));
        string status = Example.Command("shop");
        Assert.Contains("curtain 370, coin shop", status);
        Assert.False(UI.myNinja.activeSelf);
        Assert.Contains("curtain -330", Example.Command("close"));
    }

    [Fact]
    public void BuyingCoinsGoesToTheStoreWhichDeclinesUnlessATestApproves()
    {
        // Coin packs can't be bought until the shop is open.
        Assert.Contains("coin 2: hidden", Example.Command("coin 2"));
        Example.Command("shop");
        Assert.Contains("popup: Buy 1800 coins for $2.99?", Example.Command("coin 2"));
        // Without approval the store declines and the coins stay at 10.
        Assert.Contains("coins 10 |", Example.Command("ok"));

        UnityPurchasing.approve = true;
        Example.Command("coin 5");
        // With approval the fifth pack adds 12000 to the 10 held.
        Assert.Contains("coins 12010 |", Example.Command("ok"));
        Assert.NotEmpty(UI.upPanel.transform.FindChild("Coin2D(Clone)").gameObject.name);
    }

    [Fact]
    public void PlaySpendsATicketAndIsOffWithNone()
    {
        // An hour-old GateTime with five tickets; playing spends one ticket and writes a new
        // GateTime.
        string full = DateTime.Now.AddHours(-1).ToString();
        PlayerPrefs.SetString("GateTime", full);
        Assert.StartsWith("InGame | score 0", Example.Command("play"));
        Assert.Equal(4, PlayerPrefs.GetInt("GateNum"));
        Assert.NotEqual(full, PlayerPrefs.GetString("GateTime"));

        PlayerPrefs.SetInt("GateNum", 0);
        PlayerPrefs.SetString("GateTime", DateTime.Now.ToString());
        Reload(BackHomeCase.SIMPLE);
        // No tickets and a fresh GateTime start the refill countdown just under ten minutes.
        Assert.Contains("tickets 0 9:5", Example.Status());
        Assert.Contains("play: disabled", Example.Command("play"));
    }

    [Fact]
    public void TicketsRefillOnePerPeriodUpToTheMaximum()
    {
        PlayerPrefs.SetInt("GateNum", 2);
        PlayerPrefs.SetString("GateTime", DateTime.Now.AddMinutes(-25).ToString());
        Reload();
        // After 25 minutes, 2 tickets become 4 with the next due in under 5 minutes; ten minutes
        // more reaches the cap of 5.
        Assert.Contains("tickets 4 4:5", Example.Status());
        PlayerPrefs.SetString("GateTime", DateTime.Now.AddMinutes(-10).ToString());
        Assert.Contains("tickets 5 MAX", Example.Command("wait 0.1"));
    }

    [Fact]
    public void RewardedAdGivesFiveTicketsOrSaysWhyNot()
    {
        // A finished ad adds five to the five held, going past the refill cap.
        Assert.Contains("tickets 10 MAX", Example.Command("ad"));
        Advertisement.result = ShowResult.Skipped;
        // A skipped ad adds nothing and opens no popup.
        Assert.Contains("tickets 10 MAX | ninja 0 level 1 exp 0.00 | curtain -1300 | buttons: left right ninja shop close ad play | popup: -", Example.Command("ad"));
        Advertisement.result = ShowResult.Failed;
        Assert.Contains("popup: The ad could not be shown.", Example.Command("ad"));
        Example.Command("ok");
        Advertisement.ready = false;
        Assert.Contains("popup: No ads to show right now.", Example.Command("ad"));
        Example.Command("ok");
        Application.internetReachability = NetworkReachability.NotReachable;
        Assert.Contains("popup: No internet connection.", Example.Command("ad"));
        // None of the failing cases changed the ticket count.
        Assert.Equal(10, PlayerPrefs.GetInt("GateNum"));
    }

    [Fact]
    public void BackKeyOnAndroidAsksToQuit()
    {
        // With the host's default platform, back asks to quit; cancel leaves Host.quit false and
        // ok sets it.
        Assert.Contains("popup: Quit the game?", Example.Command("back"));
        Example.Command("cancel");
        Assert.False(Host.quit);
        Example.Command("back");
        Example.Command("ok");
        Assert.True(Host.quit);
        Application.platform = RuntimePlatform.LinuxPlayer;
        // On Linux the back key opens no popup.
        Assert.Contains("popup: -", Example.Command("back"));
    }
}
