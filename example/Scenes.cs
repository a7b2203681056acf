/*
 * Builds the two scenes' object trees in code. Example.Start registers BuildMain and BuildInGame
 * under the scene names "Main" and "InGame". Each builder wires its script's public fields to the
 * objects it makes. The Child helper places a named object under a parent at local zero with a
 * chosen active flag; Label and Button build on it, and Clips fills sound fields by reflection.
 * Scripts and the host find many of these objects by name later, such as "Player", "stairs",
 * "Triggers", "BtnHome" and "Grid/Btn0", so names must stay exactly as given.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;

// The scenes, built in code as Unity would load them from the editor's scene files: the objects,
// names and children the scripts look up, their public fields, the labels' starting text, and blank
// placeholders for art and sound. Prefabs made here stay out of the scene until instantiated.
public static class Scenes
{
    public static void BuildMain()
    {
        GameObject root = new GameObject("UI Root");
        MainUIManager ui = root.AddComponent<MainUIManager>();
        // InApp's Start sets up store purchasing, so the coin shop can buy packs as soon as Main
        // loads.
        Child(root, "UnityIAP").AddComponent<InApp>();
        // Ads also makes a "UnityAdsManager" holding the same popup prefab, so ad results and menu
        // clicks open one kind of popup.
        ui.popupObj = Ads(PopupPrefab());
        // FlyNinja starts inactive, so the fly-in clock in Example.Run stays at zero until
        // something turns it on.
        ui.flyNinja = Child(root, "FlyNinja", false);
        ui.myNinja = Child(root, "MyNinja", false);
        ui.myNinja.AddComponent<UISprite>();
        ui.title = Child(root, "Title");
        // The title starts at zero scale and its tween targets one, so it stays invisible until
        // the tween runs.
        ui.title.transform.localScale = Vector3.zero;
        TweenScale titleIn = ui.title.AddComponent<TweenScale>();
        titleIn.to = Vector3.one;
        ui.highScoreLabel = Label(root, "HighScore", "0");
        ui.goldLabel = Label(root, "Gold", "0");
        GameObject gate = Child(root, "Gate");
        gate.AddComponent<UISprite>();
        // These start as "5" and "MAX"; CGate rewrites them from PlayerPrefs once it is handed
        // these labels.
        ui.gateNum = Label(gate, "GateNum", "5");
        ui.gateTimeLabel = Label(gate, "GateTime", "MAX");
        // BtnAd sits under Gate, and Example.Buttons finds it by name for the rewarded ad.
        Button(gate, "BtnAd");
        Button(root, "BtnLeft");
        Button(root, "BtnRight");
        ui.btnGet = Button(root, "BtnGet");
        // The price text lives in a child named "Label", which Example.Status reads by that name;
        // BtnUpgrade's label below works the same way.
        Label(ui.btnGet, "Label", "0");
        ui.btnPlay = Button(root, "BtnPlay").GetComponent<UIButton>();
        ui.levelGroup = Child(root, "LevelGroup");
        ui.levelLabel = Label(ui.levelGroup, "Level", "1");
        ui.levelCircle = Child(ui.levelGroup, "LevelCircle").AddComponent<UISprite>();
        ui.btnUpgrade = Button(root, "BtnUpgrade");
        Label(ui.btnUpgrade, "Label", "0");
        ui.fxLevelUp = Host.Prefab("FxLevelUp");
        ui.upPanel = Child(root, "UpPanel");
        ui.coin2D = Host.Prefab("Coin2D");
        ui.coin2D.AddComponent<UISprite>();
        Child(root, "Background").AddComponent<SetAspect>();
        ui.curtain = Child(root, "Curtain");
        // The curtain waits 1300 below its rest height, and Example.Status prints this y, so its
        // slide shows in the status line.
        ui.curtain.transform.localPosition = new Vector3(0, -1300, -300);
        Button(ui.curtain, "BtnNinja");
        Button(ui.curtain, "BtnCoinShop");
        Button(ui.curtain, "BtnClose");
        // NinjaInfo and CoinShop start inactive, so Status adds "info" or "coin shop" only after
        // they are shown.
        ui.ninjaInfo = Child(ui.curtain, "NinjaInfo", false);
        ui.leftInfo = Info(ui.ninjaInfo, "LeftInfo");
        ui.rightInfo = Info(ui.ninjaInfo, "RightInfo");
        ui.coinShop = Child(ui.curtain, "CoinShop", false);
        GameObject grid = Child(ui.coinShop, "Grid");
        // There are six buttons, Btn0 to Btn5, which matches Example.Buttons' loop bound and
        // InApp's six product IDs.
        for (int i = 0; i < 6; i++) Button(grid, "Btn" + i);
        Clips(ui);
    }

    public static void BuildInGame()
    {
        GameObject popup = Ads(PopupPrefab());
        GameObject root = new GameObject("UI Root");
        UIPlayerControl control = root.AddComponent<UIPlayerControl>();
        GameManager gm = new GameObject("GameManager").AddComponent<GameManager>();
        Clips(gm);
        gm.UIRoot = root.transform;
        gm.popupObj = popup;
        gm.scoreLabel = Label(root, "Score", "0");
        gm.highScoreLabel = Label(root, "HighScore", "0");
        gm.coinLabel = Label(root, "Coin", "0");
        gm.getCoinLabel = Label(root, "GetCoin", "0");
        gm.timeCircle = Child(root, "TimeCircle").AddComponent<UISprite>();
        // The ring starts empty and shows as "ring 0.00" until the run fills it.
        gm.timeCircle.fillAmount = 0;
        gm.timeTextSprite = Child(root, "TimeText").AddComponent<UISprite>();
        gm.upPanel = Child(root, "UpPanel");
        gm.coin2D = Host.Prefab("Coin2D");
        gm.coin2D.AddComponent<UISprite>();
        // The game-over panel waits above the screen until GameOverUI drops it.
        gm.topUI = Child(root, "TopUI");
        gm.levelLabel = Label(gm.topUI, "Level", "1");
        gm.currentExp = Child(gm.topUI, "CurrentExp").AddComponent<UISprite>();
        gm.upgradeButton = Button(gm.topUI, "BtnUpgrade");
        // The button stays hidden, and Example.Buttons offers "upgrade" only while it is active
        // and the panel has dropped below -350.
        gm.upgradeButton.SetActive(false);
        GameObject gate = Child(gm.topUI, "Gate");
        gm.gateNum = Label(gate, "GateNum", "5");
        gm.gateTimeLabel = Label(gate, "GateTime", "MAX");
        gm.btnReplay = Button(gm.topUI, "BtnReplay").GetComponent<UIButton>();
        Button(gm.topUI, "BtnHome");

        // The name matters: HostPhysics.Step, Example.Ahead and Coin.OnTriggerEnter all find or
        // compare the ninja by "Player".
        GameObject player = new GameObject("Player");
        player.AddComponent<Rigidbody>();
        // HostPhysics reads this collider's isTrigger to choose between standing and falling, and
        // moves the Rigidbody's velocity.
        player.AddComponent<BoxCollider>();
        PlayerControl playerControl = player.AddComponent<PlayerControl>();
        playerControl.Enemies = Enumerable.Range(0, 6).Select(i => new Material { name = "enemy" + i }).ToArray();
        playerControl.bloods = Enumerable.Range(0, 4).Select(i => new Material { name = "blood" + i }).ToArray();
        playerControl.bloodPrefab = Host.Prefab("Blood");
        Child(playerControl.bloodPrefab, "BloodQuad").AddComponent<Renderer>();
        Child(player, "Quad").AddComponent<Renderer>();
        // The camera is a child at (-1.5, 3.5, -15), so it keeps that offset as the ninja climbs.
        gm.mainCamera = Child(player, "Main Camera");
        gm.mainCamera.AddComponent<Camera>();
        gm.mainCamera.transform.localPosition = new Vector3(-1.5f, 3.5f, -15f);
        gm.player = player;
        control.playerTr = player.transform;

        gm.stairPrefab = Stair(Host.Prefab("Stair"));
        // Example.Ahead treats any child of an object named "stairs" as a stair.
        gm.stairs = new GameObject("stairs");
        // With Stair0 at the origin, its Cube sits at (0, -0.2); HostPhysics adds 0.2 up, giving
        // (0, 0), which is Near the player at the origin, so the ninja starts standing.
        Stair(Child(gm.stairs, "Stair0"));
        gm.enemyPrefab = Enemy("EnemyNormal");
        gm.enemyGoldPrefab = Enemy("EnemyGold");
        gm.coinPrefab = Host.Prefab("Coin");
        gm.coinPrefab.AddComponent<Coin>();
        // As a trigger, the coin and the ninja exchange OnTriggerEnter in HostPhysics when Near
        // each other; Ahead shows it as $.
        gm.coinPrefab.AddComponent<BoxCollider>().isTrigger = true;

        // Background pieces, 3 by 3, that wrap by 15 sideways and 18 up.
        control.bgUnit = new GameObject("Background");
        control.bgUnit.AddComponent<SetAspect2>();
        for (int i = 0; i < 9; i++)
        {
            GameObject piece = Child(control.bgUnit, "Bg" + i);
            // i % 3 gives the column and i / 3 the row: i = 0 lands at (-5, -6, 5), i = 4 at (0,
            // 0, 5) and i = 8 at (5, 6, 5).
            piece.transform.localPosition = new Vector3(5 * (i % 3 - 1), 6 * (i / 3 - 1), 5);
            // These solid colliders are checked against the three zones like any other collider,
            // so the zone scripts see pieces pass them.
            Child(piece, "Quad").AddComponent<BoxCollider>();
        }
        // The host's physics keeps the triggers around the ninja while it stands on a stair.
        GameObject triggers = new GameObject("Triggers");
        // HostPhysics moves Triggers onto the standing ninja: standing at y 3 puts the bottom zone
        // at -6, and the side zones 7.5 to each side.
        Zone<TriggerBottom>(triggers, new Vector3(0, -9, 0));
        Zone<TriggerLeft>(triggers, new Vector3(-7.5f, 0, 0));
        Zone<TriggerRight>(triggers, new Vector3(7.5f, 0, 0));
    }

    static GameObject Stair(GameObject stair)
    {
        GameObject cube = Child(stair, "Cube");
        // The Cube sits 0.2 below the stair, so the stair's own position is where the ninja
        // stands; z is ignored by Near.
        cube.transform.localPosition = new Vector3(0, -0.2f, -0.5f);
        cube.AddComponent<BoxCollider>();
        cube.AddComponent<Renderer>();
        return stair;
    }

    static GameObject Enemy(string name)
    {
        // The child's name starts with "Enemy", which Example.Ahead requires; its first collider
        // is the trigger, so turning that off hides the enemy from Ahead.
        GameObject enemy = Host.Prefab("Enemy");
        GameObject body = Child(enemy, name);
        // A trigger the ninja touches (turned off once touched), and a solid body that falls when kicked.
        body.AddComponent<BoxCollider>().isTrigger = true;
        body.AddComponent<BoxCollider>();
        // Gravity stays off, so HostPhysics leaves the body in place until something turns
        // useGravity on.
        body.AddComponent<Rigidbody>().useGravity = false;
        body.AddComponent<Renderer>();
        return enemy;
    }

    static void Zone<T>(GameObject parent, Vector3 position) where T : MonoBehaviour
    {
        // The object is named after the script type, matching the names HostPhysics.Zone looks up.
        GameObject zone = Child(parent, typeof(T).Name);
        zone.transform.localPosition = position;
        zone.AddComponent<BoxCollider>().isTrigger = true;
        zone.AddComponent<T>();
    }

    // "UnityAdsManager" with its helper, in both scenes.
    static GameObject Ads(GameObject popup)
    {
        UnityAdsHelper ads = new GameObject("UnityAdsManager").AddComponent<UnityAdsHelper>();
        Clips(ads);
        ads.popupObj = popup;
        return popup;
    }

    static GameObject PopupPrefab()
    {
        GameObject popup = Host.Prefab("Popup");
        popup.AddComponent<Popup>();
        // The text stays empty until Popup.Start fills it; BtnOK and BtnCancel are found by these
        // names in Example.Buttons.
        Label(popup, "Label", "");
        Button(popup, "BtnOK");
        Button(popup, "BtnCancel");
        return popup;
    }

    static Transform Info(GameObject parent, string name)
    {
        GameObject info = Child(parent, name);
        // Status reads Label0 to Label3 of leftInfo, so four labels are needed.
        for (int i = 0; i < 4; i++) Label(info, "Label" + i, "");
        return info.transform;
    }

    public static GameObject Child(GameObject parent, string name, bool active = true)
    {
        GameObject go = new GameObject(name);
        // The parent is set before localPosition, so the zero position is relative to the parent.
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        // An inactive object also hides its whole subtree from activeInHierarchy checks.
        go.SetActive(active);
        return go;
    }

    static UILabel Label(GameObject parent, string name, string text)
    {
        UILabel label = Child(parent, name).AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    static GameObject Button(GameObject parent, string name)
    {
        GameObject button = Child(parent, name);
        button.AddComponent<UIButton>();
        return button;
    }

    // A blank placeholder clip for each sound field of the script.
    static void Clips(MonoBehaviour script)
    {
        // Only public fields whose type is exactly AudioClip are filled.
        foreach (FieldInfo field in script.GetType().GetFields().Where(f => f.FieldType == typeof(AudioClip)))
        {
            field.SetValue(script, new AudioClip { name = field.Name });
        }
    }
}
