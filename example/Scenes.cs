// The host's part of the Level, Shop and Menu scenes: the objects, components and inspector values
// that the game's scripts read, built in code with blank placeholder sprites.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// One Sprite per name, kept across scene loads because Engine.Load does not clear this static
    /// table, so every scene's objects get the same instances.
    /// </summary>
    static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    public static void Register()
    {
        // Must run before Engine.Load, which builds a scene by calling the action registered under
        // its name.
        Engine.Register("Level", Level);
        Engine.Register("Shop", Shop);
        Engine.Register("Menu", Menu);
    }

    /// <summary>A blank placeholder sprite; one asset a name, shared by every scene.</summary>
    public static Sprite S(string name)
    {
        if (!sprites.TryGetValue(name, out Sprite s))
        {
            sprites[name] = s = new Sprite { name = name };
        }
        return s;
    }

    /// <summary>
    /// ArrowType's names except None, in declaration order: the arrow skin keys, used by
    /// SpriteManager and the arrow shop list.
    /// </summary>
    static IEnumerable<string> Skins() => System.Enum.GetNames(typeof(ArrowType)).Where(n => n != "None");

    /// <summary>
    /// Sprites named prefix plus 0 to count - 1: Digits("white", 10) gives white0 to white9; with
    /// an empty prefix, displays share the sprites named 0, 1 and up.
    /// </summary>
    static Sprite[] Digits(string prefix, int count) => Enumerable.Range(0, count).Select(i => S(prefix + i)).ToArray();

    /// <summary>
    /// The components are created with the object; a null parent makes a root object.
    /// </summary>
    static GameObject Make(string name, Transform parent, float x, float y, params System.Type[] components)
    {
        var g = new GameObject(name, components);
        g.transform.parent = parent;
        g.transform.position = new Vector3(x, y, 0f);
        return g;
    }

    static T Add<T>(string name, Transform parent, float x = 0f, float y = 0f) where T : Component =>
        Make(name, parent, x, y, typeof(T)).GetComponent<T>();

    /// <summary>
    /// UI elements get a RectTransform as well as T.
    /// </summary>
    static T UI<T>(string name, Transform parent, float x = 0f, float y = 0f) where T : Component =>
        Make(name, parent, x, y, typeof(RectTransform), typeof(T)).GetComponent<T>();

    // The four digit slots of a display, its fields char1 to char4, left to right.
    static void Slots<T>(Component display) where T : Component
    {
        Transform parent = display.transform;
        for (int i = 1; i <= 4; i++)
        {
            // Sets the public fields char1 to char4 by reflection, each slot one unit right of the
            // display: a display at x 0 gets slots at 1, 2, 3 and 4. A type without such a field
            // gives a null FieldInfo and this line throws.
            display.GetType().GetField("char" + i).SetValue(display, Add<T>("char" + i, parent, parent.position.x + i, parent.position.y));
        }
    }

    static ScoreInfoConverter ScoreModel(string name, Transform parent, float y, bool inEnd)
    {
        // A score display with Image slots and ten digit sprites; inEnd and inCenter both take the
        // flag, and its centre socket sits at the same height.
        var m = UI<ScoreInfoConverter>(name, parent, 0f, y);
        Slots<Image>(m);
        m.chars = Digits("", 10);
        m.inEnd = m.inCenter = inEnd;
        m.centerSocket = Make(name + "Socket", parent, 0f, y).transform;
        return m;
    }

    static TimeToGift Clock(string name, Transform parent)
    {
        // A countdown display with twelve digit sprites and min and border children.
        var t = UI<TimeToGift>(name, parent);
        Slots<Image>(t);
        t.chars = Digits("", 12);
        t.min = Make("min", t.transform, 0f, 0f);
        t.border = Make("border", t.transform, 0f, 0f);
        return t;
    }

    /// <summary>
    /// One object with a RectTransform and an Image for each name, at the origin, returned in the
    /// order given.
    /// </summary>
    static Transform[] UIButtons(Transform parent, params string[] names) =>
        names.Select(n => Make(n, parent, 0f, 0f, typeof(RectTransform), typeof(Image)).transform).ToArray();

    /// <summary>
    /// One socket per button, named after it plus the suffix, at x and one unit lower per index:
    /// with suffix Start and x -10, the first button's socket is at (-10, 0) and the second's at
    /// (-10, -1).
    /// </summary>
    static Transform[] Row(Transform parent, Transform[] buttons, string suffix, float x) =>
        buttons.Select((b, i) => Make(b.name + suffix, parent, x, -i).transform).ToArray();

    // Buttons slide in from sockets off each side of the screen to sockets on it.
    static void Slide(EndGameAnimator a, Transform parent, Transform[] left, Transform[] right)
    {
        (a.leftButtons, a.rightButtons) = (left, right);
        // Left buttons travel from x -10 to -2, right ones from x 10 to 2.
        a.leftStartSockets = Row(parent, left, "Start", -10f);
        a.leftEndSockets = Row(parent, left, "End", -2f);
        a.rightStartSockets = Row(parent, right, "Start", 10f);
        a.rightEndSockets = Row(parent, right, "End", 2f);
    }

    /// <summary>A target: two layered renderers, its number display and scoring pieces worth 3, 2
    /// and 1, each a strip across its middle (the 3 first, so that it wins where they meet).</summary>
    static GameObject Target(string name, Transform parent, float y)
    {
        // Both renderers, the number display's slots and the scoring pieces are children of the
        // target object.
        var target = Make(name, parent, 0f, y, typeof(SpriteRenderer), typeof(TargetBlinder), typeof(TargetInfoConverter));
        var blinder = target.GetComponent<TargetBlinder>();
        blinder.rend1 = Add<SpriteRenderer>("Back", target.transform, 0f, y);
        blinder.rend2 = Add<SpriteRenderer>("Front", target.transform, 0f, y);
        var info = target.GetComponent<TargetInfoConverter>();
        Slots<SpriteRenderer>(info);
        info.chars = Digits("", 12);
        info.min = Make("min", target.transform, 0f, y);
        info.border = Make("border", target.transform, 0f, y);
        // All three pieces are centred on the target and 0.3 high; by half width the 3 covers x
        // within 0.2 of the centre, the 2 within 0.5 and the 1 within 0.8.
        foreach (var (score, width) in new[] { (3, 0.4f), (2, 1f), (1, 1.6f) })
        {
            var piece = Make("Piece" + score, target.transform, 0f, y, typeof(TargetData), typeof(BoxCollider2D));
            piece.GetComponent<TargetData>().curScore = score;
            piece.GetComponent<BoxCollider2D>().size = new Vector2(width, 0.3f);
        }
        return target;
    }

    static ArrowData Arrow(string name, Transform parent, GameObject targetPrefab, GameObject keyPrefab)
    {
        var go = Make(name, parent, 0f, -3f, typeof(ArrowData), typeof(AudioSource), typeof(Rigidbody2D), typeof(BoxCollider2D));
        go.tag = "Arrow";
        // A thin upright box, 0.2 wide and 1 tall.
        go.GetComponent<BoxCollider2D>().size = new Vector2(0.2f, 1f);
        var a = go.GetComponent<ArrowData>();
        // The socket is half a unit above the arrow's start, at y -2.5.
        a.additionalSocket = Make("Socket", go.transform, 0f, -2.5f).transform;
        a.rend = Add<SpriteRenderer>("Sprite", go.transform, 0f, -3f);
        // The renderer's own object serves as both sprite and spriteParent.
        a.sprite = a.rend.gameObject;
        a.spriteParent = a.sprite.transform;
        a.shadow = Add<SpriteRenderer>("Shadow", go.transform, 0f, -3f).transform;
        a.targetedSprite = S("targeted");
        a.keyPrefab = keyPrefab;
        a.target = targetPrefab;
        // Full speed (10 units a second at launchPower 100) past the target's height, then out of
        // speed before the arrow has gone far above the screen.
        a.curve = new AnimationCurve(new Keyframe(0f, 0.1f), new Keyframe(0.8f, 0.1f), new Keyframe(1.1f, 0f));
        return a;
    }

    static void Level()
    {
        // The tag lets Camera.main find it; without a main camera Engine passes on no mouse
        // events.
        Make("Main Camera", null, 0f, 0f, typeof(Camera)).tag = "MainCamera";

        var spriteManager = Add<SpriteManager>("SpriteManager", null);
        // Arrow skin keys, then T1 to T11; index i of keys, sprites and subSprites all belongs to
        // one key, with sub sprites named key plus _sub.
        spriteManager.keys = Skins().Concat(Enumerable.Range(1, 11).Select(i => "T" + i)).ToArray();
        spriteManager.sprites = spriteManager.keys.Select(S).ToArray();
        spriteManager.subSprites = spriteManager.keys.Select(k => S(k + "_sub")).ToArray();

        var prefabs = Make("Prefabs", null, 0f, 0f);
        // Inactive, so the prefabs under it are inactive in hierarchy and Engine runs no Update on
        // their scripts.
        prefabs.SetActive(false);
        GameObject targetPrefab = Target("TargetPrefab", prefabs.transform, 3.2f);
        GameObject keyPrefab = Make("Key", prefabs.transform, 0f, 0f, typeof(SpriteRenderer));
        ArrowData arrowPrefab = Arrow("ArrowPrefab", prefabs.transform, targetPrefab, keyPrefab);
        // The live target sits at y 4.2 and the live arrow at y -3; both arrows are given the
        // prefab target, not this one.
        GameObject target = Target("Target", null, 4.2f);
        ArrowData arrow = Arrow("Arrow", null, targetPrefab, keyPrefab);

        var gm = Make("Canvas", null, 0f, 0f, typeof(RectTransform), typeof(GameManager)).GetComponent<GameManager>();
        Transform canvas = gm.transform;
        gm.currentTarget = target.transform;
        gm.currentTargetData = target.GetComponent<TargetInfoConverter>();
        gm.targetPrefab = targetPrefab;
        gm.spriteManager = spriteManager;
        // Four sockets 1.5 from (0, 2.5): top, right, bottom and left.
        gm.circleSockets = new[] { (0f, 4f), (1.5f, 2.5f), (0f, 1f), (-1.5f, 2.5f) }
            .Select((p, i) => Make("CircleSocket" + i, null, p.Item1, p.Item2).transform).ToArray();
        // Calm until wind mode first sets a wind.
        gm.windDirection = Vector3.zero;
        gm.leftWind = Add<ParticleSystem>("LeftWind", null, -3f, 2f);
        gm.rightWind = Add<ParticleSystem>("RightWind", null, 3f, 2f);

        // Each panel is stored on GameManager, and its transform is kept to parent the panel's
        // children.
        Transform inGame = (gm.inGamePanel = Make("InGamePanel", canvas, 0f, 0f, typeof(RectTransform))).transform;
        gm.curScoreContainer = Add<ScoreInfoConverterSprite>("Score", inGame, 0f, 4.5f);
        Slots<SpriteRenderer>(gm.curScoreContainer);
        gm.curScoreContainer.chars = Digits("", 10);
        gm.windText = UI<Text>("WindText", inGame);
        gm.timerText = UI<Text>("TimerText", inGame);
        gm.tim = UI<TimerConverter>("TimerDigits", inGame);
        Slots<Image>(gm.tim);
        gm.tim.chars = Digits("", 10);
        gm.tim.centerSocket = Make("TimerSocket", inGame, 0f, 0f).transform;

        Transform lose = (gm.losePanel = Make("LosePanel", canvas, 0f, 0f, typeof(RectTransform))).transform;
        gm.scoreEnd = UI<Text>("ScoreEnd", lose);
        gm.lastScore = Make("LastScore", lose, 0f, 0f, typeof(RectTransform));
        gm.lastScoreText = Make("LastScoreText", lose, 0f, 0f, typeof(RectTransform));
        gm.bestScore = Make("BestScore", lose, 0f, 0f, typeof(RectTransform));
        gm.bestScoreText = Make("BestScoreText", lose, 0f, 0f, typeof(RectTransform));
        // End-of-round score displays, the current one at y 1 above the best at y -1.
        gm.curScoreModel = ScoreModel("CurScoreModel", lose, 1f, true);
        gm.bestScoreModel = ScoreModel("BestScoreModel", lose, -1f, true);
        gm.endGameAnimator = Add<EndGameAnimator>("EndGameAnimator", canvas);
        // Reload, Menu and Shop buttons slide in from the left; Top, Like and MainMenu from the
        // right.
        Slide(gm.endGameAnimator, lose, UIButtons(lose, "ReloadButton", "MenuButton", "ShopButton"), UIButtons(lose, "TopButton", "LikeButton", "MainMenuButton"));

        var ui = Add<UIMenu>("ModeMenu", canvas);
        ui.manager = gm;
        Transform menu = (gm.menuPanel = Make("MenuPanel", canvas, 0f, 0f, typeof(RectTransform))).transform;
        string[] modes = { "Practice", "Time", "Wind", "Memory" };
        Transform[] frames = UIButtons(menu, modes);
        (ui.practice, ui.time, ui.wind, ui.memory) = (frames[0].gameObject, frames[1].gameObject, frames[2].gameObject, frames[3].gameObject);
        // Lower-case sprite names, such as practice and practice_current.
        ui.normalModeSprite = modes.Select(m => S(m.ToLower())).ToArray();
        ui.currentModeSprite = modes.Select(m => S(m.ToLower() + "_current")).ToArray();
        // Best-score displays on the menu, from y 3 for Practice down to y 0 for Memory, with the
        // round-end flag off.
        gm.scorePractice = ScoreModel("ScorePractice", menu, 3f, false);
        gm.scoreChallenge = ScoreModel("ScoreChallenge", menu, 2f, false);
        gm.scoreWind = ScoreModel("ScoreWind", menu, 1f, false);
        gm.scoreMemory = ScoreModel("ScoreMemory", menu, 0f, false);
        gm.menuAnimator = Add<MenuAnimator>("MenuAnimator", canvas);
        // Practice, Time and a Share button slide from the left; Wind, Memory and a Back button
        // from the right.
        Slide(gm.menuAnimator, menu, new[] { frames[0], frames[1], UIButtons(menu, "ShareButton")[0] }, new[] { frames[2], frames[3], UIButtons(menu, "BackButton")[0] });

        Transform cont = (gm.continuePanel = Make("ContinuePanel", canvas, 0f, 0f, typeof(RectTransform))).transform;
        gm.number1 = UI<Image>("Number1", cont, 0f, 0f).gameObject;
        gm.number2 = UI<Image>("Number2", cont, 5f, 0f).gameObject;
        // The second number and its socket both sit at x 5.
        gm.number2Socket = Make("Number2Socket", cont, 5f, 0f).transform;
        gm.numbersSpriteWhite = Digits("white", 10);
        // The continue panel and the gift timer start hidden; Player.Show lists a panel only while
        // it is active.
        gm.continuePanel.SetActive(false);
        gm.timer = Clock("Timer", canvas).gameObject;
        gm.timer.SetActive(false);

        gm.keysText = UI<Text>("KeysText", canvas);
        gm.giftSprite = S("gift");
        gm.muteSpriteOn = S("sound_on");
        gm.muteSpriteOff = S("sound_off");
        gm.giftButton = UI<Image>("GiftButton", canvas, 2f, 4f).gameObject;
        var gift = UI<giftPressed>("GiftPressed", canvas, 2f, 4f);
        // The gift press object gets an Image that starts disabled.
        gift.gameObject.AddComponent<Image>().enabled = false;
        gift.timeToGift = Clock("GiftTime", canvas).gameObject;
        gm.giftPressed = gift.gameObject;

        // Controller sits at y -3 with its arrow socket, where the first arrow starts.
        var control = Make("Controller", null, 0f, -3f, typeof(Control), typeof(LineRenderer), typeof(RequestBanner)).GetComponent<Control>();
        control.manager = gm;
        control.liner = control.GetComponent<LineRenderer>();
        control.arrowSocket = Make("ArrowSocket", null, 0f, -3f).transform;
        control.curArrow = arrow;
        control.arrowPrefab = arrowPrefab.gameObject;
        control.spriteManager = spriteManager;

        var tap = Add<tapInfo>("tap", null);
        tap.hint = Make("TapHint", tap.transform, 0f, 0f);
        Add<AudioSource>("TargetedSound", null);
        // A 20 by 1 box at y 5.5 spans x -10 to 10 and y 5 to 6, above the targets at 3.2 and 4.2.
        Make("Border", null, 0f, 5.5f, typeof(BorderDestroyer), typeof(BoxCollider2D)).GetComponent<BoxCollider2D>().size = new Vector2(20f, 1f);
        // A 5.7 by 6 box around (0, -2), spanning x -2.85 to 2.85 and y -5 to 1. With the camera
        // at the origin, a press at screen pixel (540, 480) maps to world (0, -2.5), inside it.
        Add<BoxCollider2D>("TouchArea", null, 0f, -2f).size = new Vector2(5.7f, 6f);
    }

    /// <summary>Two swipe lists, arrows above and targets below, and the key count.</summary>
    static void Shop()
    {
        // The key count display at (540, 1800), with Text slots char1 to char4.
        var keys = Add<TextContainer>("Keys", null, 540f, 1800f);
        Slots<Text>(keys);
        // The default skins come free; the target list starts past T1 so that opening the shop
        // does not select it.
        ShopList("ArrowList", true, 1400f, Skins(), "curArrow", "A2", 50, keys);
        // Range(2, 10) gives T2 to T11, then T1 comes last: T1 is item 10, at x 540 + 300 × 10 =
        // 3540.
        ShopList("TargetList", false, 500f, Enumerable.Range(2, 10).Select(i => "T" + i).Append("T1"), "curTarget", "T1", 100, keys);
    }

    /// <summary>
    /// free names the one skin priced 0; every other item costs price keys, 50 for arrows and 100
    /// for targets.
    /// </summary>
    static void ShopList(string name, bool upMenu, float y, IEnumerable<string> skins, string prefKey, string free, int price, TextContainer keys)
    {
        var list = Add<ShopListSelector>(name, null, 0f, y);
        list.upMenu = upMenu;
        list.curKeys = keys;
        list.autoSpeed = 1500f;
        list.centralPositionOffset = 0.1f;
        list.centralPositionOffsetMin = 0.01f;
        // The centre socket at x 540 lines up with item 0, as items sit at 540 + 300 × index.
        list.centralSocket = Make(name + "Centre", list.transform, 540f, y);
        list.panel = Make(name + "Panel", list.transform, 0f, y);
        list.items = skins.Select((key, i) =>
        {
            var item = Make(key, list.panel.transform, 540f + 300f * i, y, typeof(RectTransform), typeof(Image), typeof(ItemData));
            item.GetComponent<Image>().sprite = S(key);
            var data = item.GetComponent<ItemData>();
            data.key = key;
            data.prefKey = prefKey;
            data.price = key == free ? 0 : price;
            // Each price label sits 150 below its item and shows its price, 0 for the free skin.
            data.priceInfo = UI<Text>("Price", item.transform, 540f + 300f * i, y - 150f).gameObject;
            data.priceInfo.GetComponent<Text>().text = data.price.ToString();
            return item;
        }).ToArray();
    }

    static void Menu()
    {
        Make("Main Camera", null, 0f, 0f, typeof(Camera)).tag = "MainCamera";
        // The gift object's own Buttons component points back at it; its collider is what
        // Player.Show reports on.
        var gift = Make("gift", null, 0f, 0f, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Buttons));
        gift.GetComponent<Buttons>().giftButton = gift;
    }
}
