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
        Child(root, "UnityIAP").AddComponent<InApp>();
        ui.popupObj = Ads(PopupPrefab());
        ui.flyNinja = Child(root, "FlyNinja", false);
        ui.myNinja = Child(root, "MyNinja", false);
        ui.myNinja.AddComponent<UISprite>();
        ui.title = Child(root, "Title");
        ui.title.transform.localScale = Vector3.zero;
        TweenScale titleIn = ui.title.AddComponent<TweenScale>();
        titleIn.to = Vector3.one;
        ui.highScoreLabel = Label(root, "HighScore", "0");
        ui.goldLabel = Label(root, "Gold", "0");
        GameObject gate = Child(root, "Gate");
        gate.AddComponent<UISprite>();
        ui.gateNum = Label(gate, "GateNum", "5");
        ui.gateTimeLabel = Label(gate, "GateTime", "MAX");
        Button(gate, "BtnAd");
        Button(root, "BtnLeft");
        Button(root, "BtnRight");
        ui.btnGet = Button(root, "BtnGet");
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
        ui.curtain = Child(root, "Curtain");
        ui.curtain.transform.localPosition = new Vector3(0, -1300, -300);
        Button(ui.curtain, "BtnNinja");
        Button(ui.curtain, "BtnCoinShop");
        Button(ui.curtain, "BtnClose");
        ui.ninjaInfo = Child(ui.curtain, "NinjaInfo", false);
        ui.leftInfo = Info(ui.ninjaInfo, "LeftInfo");
        ui.rightInfo = Info(ui.ninjaInfo, "RightInfo");
        ui.coinShop = Child(ui.curtain, "CoinShop", false);
        GameObject grid = Child(ui.coinShop, "Grid");
        for (int i = 0; i < 6; i++) Button(grid, "Btn" + i);
        ui.hookasee = Clip("hookasee");
        ui.moveWhick = Clip("moveWhick");
        ui.moveShook = Clip("moveShook");
        ui.click = Clip("click");
        ui.upgradeSfx = Clip("upgradeSfx");
    }

    // "UnityAdsManager" with its helper, in both scenes.
    static GameObject Ads(GameObject popup)
    {
        UnityAdsHelper ads = new GameObject("UnityAdsManager").AddComponent<UnityAdsHelper>();
        ads.click = Clip("click");
        ads.popupObj = popup;
        return popup;
    }

    static GameObject PopupPrefab()
    {
        GameObject popup = Host.Prefab("Popup");
        popup.AddComponent<Popup>();
        Label(popup, "Label", "");
        Button(popup, "BtnOK");
        Button(popup, "BtnCancel");
        return popup;
    }

    static Transform Info(GameObject parent, string name)
    {
        GameObject info = Child(parent, name);
        for (int i = 0; i < 4; i++) Label(info, "Label" + i, "");
        return info.transform;
    }

    public static GameObject Child(GameObject parent, string name, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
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

    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }
}
