using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;

// The example host: it does the Unity player's part and no more. It loads "Main" as the Android
// player would, runs frames, turns typed commands into the clicks and key presses that NGUI and
// Unity would deliver, and prints what the labels show after each command.
public static class Example
{
    const float FrameTime = 1f / 60f;
    const float CommandTime = 0.5f;
    // The gap between the keys of one line, as a player taps.
    const float KeyGap = 0.1f;
    // The intro's fly-in animation; when it ends the scene's animation calls FinishNinjaJump.
    const float FlyInTime = 4f;
    static float flyTime;
    // The device's PlayerPrefs store, kept between launches.
    static readonly string SaveFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "NinjaStairs", "PlayerPrefs.txt");

    public static void Main()
    {
        Start(SaveFile);
        Console.WriteLine(Status());
        string line;
        while (!Host.quit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length > 0) Console.WriteLine(Command(line.Trim()));
            PlayerPrefs.Save();
        }
        PlayerPrefs.Save();
        if (Host.quit) Console.WriteLine("The game quit.");
    }

    // With no store the game starts from nothing, as on a first launch.
    public static void Start(string store = null)
    {
        Host.Reset(store);
        Host.scenes["Main"] = Scenes.BuildMain;
        Host.scenes["InGame"] = Scenes.BuildInGame;
        Application.platform = RuntimePlatform.Android;
        SceneManager.LoadScene("Main");
        Run(0.1f);
    }

    // Frames until this much game time has passed.
    public static void Run(float seconds)
    {
        for (float passed = 0f; passed < seconds; passed += Time.deltaTime)
        {
            Host.Frame(FrameTime);
            if (Scene() == "Main")
            {
                MainUIManager ui = MainUIManager.Instance;
                flyTime = ui.flyNinja.activeSelf ? flyTime + Time.deltaTime : 0f;
                if (flyTime >= FlyInTime)
                {
                    ui.FinishNinjaJump();
                    ui.ShowPlayButton();
                }
            }
            else
            {
                HostPhysics.Step(Time.deltaTime);
            }
        }
    }

    public static string Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string said = Do(words);
        return (said == null ? "" : said + "\n") + Status();
    }

    static string Do(string[] words)
    {
        if (words[0] == "wait")
        {
            Run(float.Parse(words[1], CultureInfo.InvariantCulture));
            return null;
        }
        if (Scene() == "InGame" && words[0].All(key => ".,/".Contains(key)))
        {
            foreach (char key in words[0])
            {
                Host.Press(key.ToString());
                Run(KeyGap);
            }
            return null;
        }
        if (words[0] == "back")
        {
            Host.Press("escape");
        }
        else
        {
            string name = string.Join(" ", words);
            if (!Buttons().TryGetValue(name, out var button)) return "unknown command: " + name;
            if (button.go == null || !button.go.activeInHierarchy) return name + ": hidden";
            if (!button.go.GetComponent<UIButton>().isEnabled) return name + ": disabled";
            button.click();
        }
        Run(CommandTime);
        return null;
    }

    static string Scene() { return SceneManager.GetActiveScene().name; }

    // The buttons of the loaded scene: the object NGUI would click, and what its click calls.
    static Dictionary<string, (GameObject go, Action click)> Buttons()
    {
        var buttons = new Dictionary<string, (GameObject go, Action click)>();
        Popup popup = Host.Objects().Select(go => go.GetComponent<Popup>()).LastOrDefault(p => p != null);
        if (popup != null)
        {
            buttons["ok"] = (popup.transform.FindChild("BtnOK").gameObject, popup.ClickOK);
            buttons["cancel"] = (popup.transform.FindChild("BtnCancel").gameObject, popup.ClickCancel);
        }
        if (Scene() == "Main")
        {
            MainUIManager ui = MainUIManager.Instance;
            buttons["left"] = (GameObject.Find("BtnLeft"), ui.ClickChangeLeft);
            buttons["right"] = (GameObject.Find("BtnRight"), ui.ClickChangeRight);
            buttons["get"] = (ui.btnGet, ui.ClickGetNinJa);
            buttons["upgrade"] = (ui.btnUpgrade, ui.ClickUpgrade);
            buttons["ninja"] = (GameObject.Find("BtnNinja"), ui.ClickNinja);
            buttons["shop"] = (GameObject.Find("BtnCoinShop"), ui.ClickCoinShop);
            buttons["close"] = (GameObject.Find("BtnClose"), ui.ClickClose);
            buttons["ad"] = (GameObject.Find("BtnAd"), UnityAdsHelper.Instance.ShowRewardedAd);
            buttons["play"] = (ui.btnPlay.gameObject, ui.ClickPlay);
            for (int i = 0; i < 6; i++)
            {
                GameObject coin = ui.coinShop.transform.FindChild("Grid/Btn" + i).gameObject;
                buttons["coin " + i] = (coin, () => ui.ClickCoin(coin));
            }
        }
        else
        {
            // The game-over buttons are on the panel, on screen once it has dropped.
            GameManager gm = GameManager.Instance;
            UIPlayerControl control = GameObject.Find("UI Root").GetComponent<UIPlayerControl>();
            bool shown = gm.topUI.transform.localPosition.y < -350;
            buttons["replay"] = (shown ? gm.btnReplay.gameObject : null, control.PressBtnReplay);
            buttons["home"] = (shown ? GameObject.Find("BtnHome") : null, control.PressBtnGomain);
            buttons["upgrade"] = (shown ? gm.upgradeButton : null, gm.ClickUpgrade);
        }
        return buttons;
    }

    // One line: the scene, what its labels show, the buttons shown ("(off)" when disabled) and the
    // open popup's message.
    public static string Status()
    {
        List<string> parts = new List<string> { Scene() };
        if (Scene() == "Main")
        {
            MainUIManager ui = MainUIManager.Instance;
            parts.Add("high " + ui.highScoreLabel.text);
            parts.Add("coins " + ui.goldLabel.text);
            parts.Add("tickets " + ui.gateNum.text + " " + ui.gateTimeLabel.text);
            string ninja = "ninja " + PlayerPrefs.GetInt("CharacterID");
            if (ui.btnGet.activeSelf) ninja += " locked, price " + ui.btnGet.transform.FindChild("Label").GetComponent<UILabel>().text;
            else ninja += " level " + ui.levelLabel.text + " exp " + ui.levelCircle.fillAmount.ToString("0.00", CultureInfo.InvariantCulture);
            if (ui.btnUpgrade.activeSelf) ninja += ", upgrade " + ui.btnUpgrade.transform.FindChild("Label").GetComponent<UILabel>().text;
            parts.Add(ninja);
            string curtain = "curtain " + ui.curtain.transform.localPosition.y.ToString("0", CultureInfo.InvariantCulture);
            if (ui.ninjaInfo.activeInHierarchy) curtain += ", info " + string.Join(" ", Enumerable.Range(0, 4).Select(i => Text(ui.leftInfo, "Label" + i)));
            if (ui.coinShop.activeInHierarchy) curtain += ", coin shop";
            parts.Add(curtain);
        }
        else
        {
            GameManager gm = GameManager.Instance;
            parts.Add("score " + gm.scoreLabel.text + " high " + gm.highScoreLabel.text);
            parts.Add("coins " + gm.coinLabel.text + " run " + gm.getCoinLabel.text);
            parts.Add("ring " + gm.timeCircle.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) + " " + gm.gameState);
            Quaternion turn = gm.player.transform.localRotation;
            if (turn.z != 0) parts.Add("turned " + (2 * Math.Atan2(turn.z, turn.w) * 180 / Math.PI).ToString("0", CultureInfo.InvariantCulture));
            parts.Add("ahead " + Ahead());
            if (gm.topUI.transform.localPosition.y < -350)
            {
                parts.Add("game over: level " + gm.levelLabel.text + " exp " + gm.currentExp.fillAmount.ToString("0.00", CultureInfo.InvariantCulture)
                    + ", tickets " + gm.gateNum.text + " " + gm.gateTimeLabel.text);
            }
        }
        parts.Add("buttons: " + string.Join(" ", Buttons().Where(b => b.Value.go != null && b.Value.go.activeInHierarchy)
            .Select(b => b.Key.Replace(" ", "") + (b.Value.go.GetComponent<UIButton>().isEnabled ? "" : "(off)"))));
        Popup popup = Host.Objects().Select(go => go.GetComponent<Popup>()).LastOrDefault(p => p != null);
        parts.Add("popup: " + (popup == null ? "-" : Text(popup.transform, "Label")));
        return string.Join(" | ", parts);
    }

    // The next stairs above the ninja as the screen shows them: R or L for the side each one steps
    // to, then $ for a coin on it and ! for an enemy.
    public static string Ahead()
    {
        Vector3 at = GameObject.Find("Player").transform.position;
        GameObject[] things = Host.Objects().Where(go => go.GetComponent<Coin>() != null
            || (go.name.StartsWith("Enemy") && go.GetComponent<Collider>() != null && go.GetComponent<Collider>().enabled)).ToArray();
        List<string> ahead = new List<string>();
        foreach (Vector3 stair in Host.Objects().Where(go => go.transform.parent != null && go.transform.parent.gameObject.name == "stairs")
            .Select(go => go.transform.position).Where(p => p.y > at.y + 0.5f).OrderBy(p => p.y).Take(8))
        {
            ahead.Add((stair.x > at.x ? "R" : "L") + string.Concat(things.Where(go => HostPhysics.Near(go.transform.position, stair))
                .Select(go => go.GetComponent<Coin>() != null ? "$" : "!")));
            at = stair;
        }
        return string.Join(" ", ahead);
    }

    // A label's text as NGUI shows it, without its colour tags.
    static string Text(Transform parent, string child)
    {
        return Regex.Replace(parent.FindChild(child).GetComponent<UILabel>().text, @"\[([0-9a-fA-F]{6}|-)\]", "");
    }
}
