/*
 * Tests single parts of the game outside any scene, from save access and the ticket refill to
 * store calls, aspect scaling and the shared singleton object. Host.Reset clears the engine state
 * first, and components are added to bare GameObjects. Host.Frame then advances time so that code
 * which runs per frame takes effect. Log captures console output for the Purchaser checks.
 */
using System;
using System.IO;
using CompleteProject;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// The engine stand-in is static, so tests run one at a time, each from nothing.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PartsTests
{
    /// <summary>
    /// Clears the engine state without starting a scene, so each test builds its parts by hand.
    /// </summary>
    public PartsTests() { Host.Reset(); }

    /// <summary>
    /// Captures what the action writes to the console; the finally puts the old writer back even if
    /// the action throws.
    /// </summary>
    static string Log(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try { action(); } finally { Console.SetOut(console); }
        return log.ToString();
    }

    [Fact]
    public void CPlayerReadsAndWritesThroughPlayerPrefs()
    {
        PlayerPrefs.SetInt("CharacterID", 2);
        PlayerPrefs.SetInt("Level2", 3);
        PlayerPrefs.SetInt("Exp2", 4);
        CPlayer player = new CPlayer();
        Assert.Equal((2, 3, 4, "ninja2"), (player.CharacterID, player.CharacterLevel, player.CurrentExp, player.CharacterName));
        player.CharacterLevel = 5;
        player.CurrentExp = 7;
        Assert.Equal((5, 7), (PlayerPrefs.GetInt("Level2"), PlayerPrefs.GetInt("Exp2")));
        // At level 5 the bar holds 5120, so 7 experience fills 7/5120 of it.
        Assert.Equal(5120, player.MaxExp());
        Assert.Equal(7f / 5120, player.ExpFillAmount());
        PlayerPrefs.SetInt("CharacterID", 1);
        // SetPlayer rereads the keys for the new CharacterID; no Level1 is saved, so the level
        // reads 0.
        player.SetPlayer();
        Assert.Equal((1, 0), (player.CharacterID, player.CharacterLevel));
    }

    [Fact]
    public void CGateRefillsOneTicketAPeriodUpToTheMaximum()
    {
        UILabel num = new GameObject("num").AddComponent<UILabel>(), time = new GameObject("time").AddComponent<UILabel>();
        DateTime before = DateTime.Parse(DateTime.Now.AddMinutes(-25).ToString());
        PlayerPrefs.SetInt("GateNum", 2);
        PlayerPrefs.SetString("GateTime", before.ToString());
        // The figures fit a ten-minute period: 25 minutes add two tickets (2 → 4). GateTime moves
        // on 20 minutes, keeping the 5 left over, so the next ticket is 4:5x away.
        CGate.Inst.CalculatePlusGate(num, time);
        Assert.Equal(("4", 4), (num.text, PlayerPrefs.GetInt("GateNum")));
        Assert.StartsWith("4:5", time.text);
        Assert.Equal(before.AddMinutes(20).ToString(), PlayerPrefs.GetString("GateTime"));

        PlayerPrefs.SetInt("GateNum", 3);
        PlayerPrefs.SetString("GateTime", DateTime.Now.AddMinutes(-35).ToString());
        // 35 minutes would add three tickets, but the count stops at 5 and the timer reads MAX.
        CGate.Inst.CalculatePlusGate(num, time);
        Assert.Equal(("5", "MAX", 5), (num.text, time.text, PlayerPrefs.GetInt("GateNum")));

        PlayerPrefs.SetInt("GateNum", 8);
        Host.Frame(0.1f);
        // A count above the cap, as an ad leaves, is kept as it is.
        Assert.Equal(("8", "MAX", 8), (num.text, time.text, PlayerPrefs.GetInt("GateNum")));
    }

    [Fact]
    public void PurchaserBuysThroughTheStoreAndRestoresOnApplePlatformsOnly()
    {
        Purchaser purchaser = new GameObject("Purchaser").AddComponent<Purchaser>();
        Assert.Contains("RestorePurchases FAIL. Not initialized.", Log(purchaser.RestorePurchases));
        // The store finishes setting up on the next frame.
        Assert.Contains("OnInitialized: PASS", Log(() => Host.Frame(0.1f)));
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'consumable'", Log(purchaser.BuyConsumable));
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'com.unity3d.subscription.original'", Log(purchaser.BuySubscription));
        UnityPurchasing.approve = true;
        Assert.Contains("ProcessPurchase: PASS. Product: 'nonconsumable'", Log(purchaser.BuyNonConsumable));
        Assert.Contains("ProcessPurchase: PASS. Product: 'subscription'", Log(purchaser.BuySubscription));
        // Restore on the default platform reports not supported; on IPhonePlayer it goes ahead.
        Assert.Contains("Not supported on this platform", Log(purchaser.RestorePurchases));
        Application.platform = RuntimePlatform.IPhonePlayer;
        Assert.Contains("RestorePurchases continuing: True", Log(purchaser.RestorePurchases));
    }

    [Fact]
    public void SetAspectScalesAgainstNineBySixteen()
    {
        Screen.width = 720;
        Screen.height = 1600;
        GameObject tall = new GameObject("tall"), wide = new GameObject("wide");
        tall.transform.localScale = wide.transform.localScale = new Vector3(2, 2, 1);
        tall.AddComponent<SetAspect>();
        wide.AddComponent<SetAspect2>();
        Host.Frame(0.1f);
        // 720/1600 is 0.45 against 9/16 = 0.5625. SetAspect scales y by 0.5625/0.45 = 1.25 (2 →
        // 2.5), and SetAspect2 scales x by 0.45/0.5625 = 0.8 (2 → 1.6).
        Assert.Equal(2.5f, tall.transform.localScale.y, 4);
        Assert.Equal(1.6f, wide.transform.localScale.x, 4);
    }

    [Fact]
    public void SingletonBaseFindsOrCreatesAndDestroysTheSingletonObject()
    {
        Assert.True(PublicValue.Get == null && GameObject.Find("Singleton") == null);
        PublicValue value = PublicValue.Inst;
        Assert.Same(value, PublicValue.Inst);
        Assert.Same(value, PublicValue.Get);
        // PublicValue and CGate share the one GameObject named Singleton, so destroying it clears
        // both.
        Assert.Same(value.gameObject, CGate.Inst.gameObject);
        Assert.Equal("Singleton", value.gameObject.name);
        SingletonBase<PublicValue>.DestroySingleton();
        Assert.True(GameObject.Find("Singleton") == null && PublicValue.Get == null && CGate.Get == null);
        Assert.NotSame(value, PublicValue.Inst);
    }
}
