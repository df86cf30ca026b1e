// The host's part: the game's one scene, built in code as the engine's editor would hold it. Its
// objects, their serialized fields, the public methods that each control calls (as an inspector
// wires them), the menus' animation clips with their events, and blank placeholder sprites, audio
// clips and font. No game logic lives here.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// Every clip made by Clip lasts this long, and its closing event fires at this time.
    /// </summary>
    private const float TRANSITION_LENGTH = 0.5f;

    /// <summary>
    /// One Sound per name, each with a clip of the same name; Btn and the scroll view's drag end
    /// play "Click" and "SwipeMenu" from this list by name.
    /// </summary>
    private static readonly string[] SOUNDS = new string[] { "Click", "Swipe", "Lose", "ArrowClick", "Buy", "StarShow", "Pulse", "GameStart", "R", "U", "N", "SwipeMenu", "StarLose", "BuyError", "SkinChange", "NewLine", "FortuneWheel" };

    /// <summary>
    /// One shared font is set on every Label.
    /// </summary>
    private static readonly Font font = new Font { name = "Placeholder" };

    /// <summary>
    /// Kept static so that the click-sound listener added in Btn reads it when a click happens, not
    /// when Btn runs.
    /// </summary>
    private static AudioManager audioManager;

    /// <summary>
    /// Builds the scene; Engine.Load then wakes it.
    /// </summary>
    public static void Build()
    {
        Engine.Unload();
        EventSystem _eventSystem = new GameObject("EventSystem", typeof(EventSystem)).GetComponent<EventSystem>();
        // Made first, but its fields are filled near the end of Build, once the designs and the
        // objects they paint exist.
        DesignManager _design = new GameObject("DesignManager").AddComponent<DesignManager>();
        new GameObject("StaticValues").AddComponent<StaticValues>();

        // The world: the camera, the background, the lines and the columns
        GameObject _camera = new GameObject("Main Camera", typeof(Camera));
        // The camera carries the gray effect that Game resets and re-enables.
        Set(_camera.AddComponent<GrayScaleEffect>(), "grayTopPoint", 1f);
        SpriteRenderer _background = Make("Background", _camera.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        SpriteRenderer[] _corners = new SpriteRenderer[2];
        for (int i = 0; i < 2; i++)
        {
            // CornerLT is made first, which is why DesignManager.cornerLT takes _corners[0] below.
            _corners[i] = Make(i == 0 ? "CornerLT" : "CornerRT", _camera.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            _corners[i].sprite = Blank("Corner", 0.42f, 0.42f);
        }
        Transform _field = Make("Field", _camera.transform).transform;
        Line[] _lines = new Line[4];
        SpriteRenderer[] _boxRenderers = new SpriteRenderer[_lines.Length * 3];
        // Four lines with three boxes each; box j of line i lands at index i * 3 + j, so Line2's
        // DoubleBox is at 7. All twelve renderers go to DesignManager, so a box design repaints
        // hidden boxes too.
        for (int i = 0; i < _lines.Length; i++)
        {
            GameObject _line = Make("Line" + i, _field);
            MakeSides(_line, false);
            _lines[i] = _line.AddComponent<Line>();
            Box[] _boxes = new Box[3];
            for (int j = 0; j < 3; j++)
            {
                // Each box gets its SpriteRenderer and SwipeController when it is made; the Box
                // component is added afterwards.
                GameObject _box = Make(new[] { "Box", "DoubleBox", "TripleBox" }[j], _line.transform, typeof(SpriteRenderer), typeof(SwipeController));
                _boxRenderers[i * 3 + j] = _box.GetComponent<SpriteRenderer>();
                _boxRenderers[i * 3 + j].sprite = Blank("Box", 1, 1);
                _boxes[j] = _box.AddComponent<Box>();
            }
            _lines[i].box = _boxes[0];
            _lines[i].doubleBox = _boxes[1];
            _lines[i].tripleBox = _boxes[2];
        }
        // Three columns share the field with the lines, which caps a level at four rows and three
        // columns.
        SidesCorrector[] _columns = new SidesCorrector[3];
        for (int i = 0; i < _columns.Length; i++)
        {
            GameObject _column = Make("Column" + i, _field);
            // A turn of -90 degrees about z maps local (x, y) to world (y, -x), so a point on a
            // column's local left lies above it and one on its local right lies below.
            _column.transform.eulerAngles = new Vector3(0, 0, -90);
            _columns[i] = MakeSides(_column, true);
        }
        Game.Game _game = new GameObject("Game").AddComponent<Game.Game>();
        Set(_game, "lines", _lines);
        Set(_game, "columns", _columns);

        // AudioManager sits on an object that already has an AudioSource.
        GameObject _audio = new GameObject("AudioManager", typeof(AudioSource));
        audioManager = _audio.AddComponent<AudioManager>();
        Sound[] _sounds = new Sound[SOUNDS.Length];
        for (int i = 0; i < SOUNDS.Length; i++)
        {
            _sounds[i] = new Sound { name = SOUNDS[i], clip = new AudioClip(SOUNDS[i]) };
        }
        Set(audioManager, "sounds", _sounds);
        new GameObject("AdsScript").AddComponent<AdsScript>();

        // The screen: the time bar, the menus, the rate panel and the preview
        Transform _canvas = UI("Canvas", null, 1080, 1920, typeof(Canvas)).transform;
        Transform _gameUI = UI("GameUI", _canvas, 1080, 1920).transform;
        // Game measures this bar's height to place the field's top: 120 pixels becomes 120 ×
        // scaleFactor × cameraHeight / screenHeight world units, e.g. 0.625 with scale factor 1,
        // camera height 10 and a 1920-pixel screen.
        Image _timeBack = UI("TimeBack", _gameUI, 1080, 120, typeof(Image)).GetComponent<Image>();
        // TimeMask carries both the TimeTick and the Image that DesignManager treats as timeFront.
        TimeTick _timeTick = UI("TimeMask", _gameUI, 1080, 120, typeof(Image)).AddComponent<TimeTick>();
        Image _timeHatch = UI("TimeHatch", _gameUI, 1080, 120, typeof(Image)).GetComponent<Image>();
        _timeTick.timeText = Label("TimeText", _gameUI, null).GetComponent<Text>();
        _timeTick.prepareChar = UI("PrepareChar", _gameUI, 200, 200, typeof(Image)).GetComponent<Image>();
        // Arrow1 is index 0, the mark LoseArrow removes for the first lost star; Arrow2 is for the
        // second.
        GameObject[] _arrows = new GameObject[] { UI("Arrow1", _gameUI, 20, 120, typeof(Image)), UI("Arrow2", _gameUI, 20, 120, typeof(Image)) };
        Button _tapToRestart = Btn("TapToRestart", _gameUI, "Tap to restart");
        // Hidden until an endless GameOver turns it on.
        _tapToRestart.gameObject.SetActive(false);

        // The main menu must be first in MenuManager's menus, since MenuManager.Start hides every
        // entry after index 0.
        AnimatorEvents _mainMenu = Menu("MainMenu", _canvas);
        Button _play = Btn("Play", _mainMenu.transform, "Play");
        Button _levelsButton = Btn("Levels", _mainMenu.transform, "Levels");
        Button _shopButton = Btn("Shop", _mainMenu.transform, "Shop");
        Button _fortuneButton = Btn("Fortune", _mainMenu.transform, "Fortune");
        Button _achievements = Btn("Achievements", _mainMenu.transform, "Achievements");
        Button _leaderboard = Btn("Leaderboard", _mainMenu.transform, "Leaderboard");
        Button _sound = Btn("Sound", _mainMenu.transform, "Sound");

        AnimatorEvents _levelsMenu = Menu("LevelsMenu", _canvas);
        Button _levelsBack = Btn("Back", _levelsMenu.transform, "Back");
        GameObject _scrollView = UI("ScrollView", _levelsMenu.transform, 1080, 1400, typeof(ScrollRect), typeof(ScrollSnap));
        Label("StarsText", _levelsMenu.transform, "");
        Transform _pages = UI("Pages", _levelsMenu.transform, 1080, 100).transform;
        ScrollRect _scrollRect = _scrollView.GetComponent<ScrollRect>();
        // The content is four 1080-pixel pages wide, one group of ten level buttons per page;
        // Group2 holds Level11 to Level20, with group id 1.
        _scrollRect.content = (RectTransform)UI("Content", _scrollView.transform, 4320, 1400).transform;
        Button[] _switches = new Button[4];
        for (int i = 0; i < 4; i++)
        {
            Transform _group = UI("Group" + (i + 1), _scrollRect.content, 1080, 1400).transform;
            for (int j = 0; j < 10; j++)
            {
                MakeLevelButton(_group, i, i * 10 + j + 1);
            }
            // Page buttons are numbered from 1, but each one's switch call uses its 0-based index.
            _switches[i] = Btn("Page" + (i + 1), _pages, (i + 1).ToString());
        }
        Button _lastPage = Btn("LastPage", _pages, ">>");
        ScrollSnap _scrollSnap = _scrollView.GetComponent<ScrollSnap>();
        Set(_scrollSnap, "speed", 10f);
        Set(_scrollSnap, "switches", _switches);

        AnimatorEvents _shopMenu = Menu("ShopMenu", _canvas);
        Button _shopBack = Btn("Back", _shopMenu.transform, "Back");
        TextAnimationsController _shopCoins = Label("Coins", _shopMenu.transform, "0").AddComponent<TextAnimationsController>();
        GameObject _itemsView = UI("Items", _shopMenu.transform, 1080, 1400, typeof(ScrollRect));
        _itemsView.GetComponent<ScrollRect>().vertical = true;
        _itemsView.GetComponent<ScrollRect>().content = (RectTransform)UI("ItemsContent", _itemsView.transform, 1080, 2000).transform;
        ShopItem[] _items = new ShopItem[6];
        Image[] _frames = new Image[3];
        string[] _typeNames = new string[] { "Box", "Time", "Background" };
        for (int i = 0; i < _items.Length; i++)
        {
            // Six items in DesignType order, two per type: i / 2 gives the type and i % 2 the
            // design id, with prices 10 and 100. This matches GetFirstIndexOfItemType, where time
            // items start at boxDesigns.Length = 2.
            _items[i] = MakeShopItem(_itemsView.GetComponent<ScrollRect>().content, _typeNames[i / 2] + (i % 2 + 1), i / 2, i % 2, new uint[] { 10, 100 }[i % 2]);
        }
        for (int i = 0; i < _frames.Length; i++)
        {
            // One frame per design type, indexed by (int)DesignType as ShopItem.Check reads them.
            _frames[i] = UI(_typeNames[i] + "Frame", _shopMenu.transform, 300, 300, typeof(Image)).GetComponent<Image>();
        }
        ShopManager _shop = _shopMenu.gameObject.AddComponent<ShopManager>();
        Set(_shop, "items", _items);
        Set(_shop, "TACCoins", _shopCoins);
        Set(_shop, "itemsScrollRect", _itemsView.GetComponent<ScrollRect>());
        _shop.frames = _frames;

        AnimatorEvents _fortuneMenu = Menu("FortuneMenu", _canvas);
        Button _fortuneBack = Btn("Back", _fortuneMenu.transform, "Back");
        // The wheel gets an EventTrigger so that pointer down and up reach the fortune manager
        // below.
        GameObject _wheel = UI("Wheel", _fortuneMenu.transform, 900, 900, typeof(Image), typeof(EventTrigger));
        GameObject _arrow = UI("Arrow", _fortuneMenu.transform, 100, 150, typeof(Image));
        GameObject _swipeArrow = UI("SwipeArrow", _fortuneMenu.transform, 600, 100, typeof(CanvasGroupHiderController));
        Button _ads = Btn("Ads", _fortuneMenu.transform, "");
        _ads.gameObject.AddComponent<CanvasGroupHiderController>();
        TextAnimationsController _prize = Label("Prize", _fortuneMenu.transform, "").AddComponent<TextAnimationsController>();
        TextAnimationsController _fortuneCoins = Label("Coins", _fortuneMenu.transform, "0").AddComponent<TextAnimationsController>();
        FortuneManager _fortune = _fortuneMenu.gameObject.AddComponent<FortuneManager>();
        Set(_fortune, "buttonBack", _fortuneBack);
        Set(_fortune, "imageWheel", _wheel.GetComponent<Image>());
        Set(_fortune, "imageArrow", _arrow.GetComponent<Image>());
        Set(_fortune, "CGHCSwipeArrow", _swipeArrow.GetComponent<CanvasGroupHiderController>());
        Set(_fortune, "buttonAds", _ads);
        Set(_fortune, "TACPrize", _prize);
        Set(_fortune, "TACCoins", _fortuneCoins);
        Listen(_wheel, EventTriggerType.PointerDown, _fortune.CheckMouseDown);
        Listen(_wheel, EventTriggerType.PointerUp, _fortune.CheckMouseUp);

        AnimatorEvents _aeMenu = Menu("AEMenu", _canvas);
        // ShowAEMenu turns on this box in level mode and EndlessBox otherwise.
        Transform _finishBox = UI("LevelFinishBox", _aeMenu.transform, 900, 600).transform;
        GameObject[] _stars = new GameObject[3];
        TextAnimationsController[] _starPrizes = new TextAnimationsController[3];
        for (int i = 0; i < 3; i++)
        {
            // Each star has its own Animator, which MenuManager.starsGOAnimators collects below.
            _stars[i] = UI("Star" + (i + 1), _finishBox, 200, 200, typeof(Image), typeof(Animator));
            _starPrizes[i] = Label("StarPrize" + (i + 1), _finishBox, "").AddComponent<TextAnimationsController>();
        }
        Button _next = Btn("Next", _finishBox, "Next level");
        Transform _endlessBox = UI("EndlessBox", _aeMenu.transform, 900, 600).transform;
        Button _restart = Btn("Restart", _endlessBox, "Restart");
        Button _aeBack = Btn("Menu", _aeMenu.transform, "Menu");

        GameObject _ratePanel = UI("RatePanel", _canvas, 900, 600);
        Button _rate = Btn("Rate", _ratePanel.transform, "Rate");
        Button _later = Btn("Later", _ratePanel.transform, "Later");
        // The rate panel starts hidden; PlayServices holds it.
        _ratePanel.SetActive(false);
        GameObject _preview = UI("Preview", _canvas, 1080, 1920, typeof(AudioSource), typeof(CanvasGroupHiderController));
        _preview.GetComponent<AudioSource>().clip = new AudioClip("Preview");

        PlayServices _playServices = new GameObject("PlayServices").AddComponent<PlayServices>();
        Set(_playServices, "ratePanel", _ratePanel);
        Set(_playServices, "previewGO", _preview);
        Set(_playServices, "previewAnim", new AnimationClip { name = "Preview", length = 2 });

        MenuManager _menuManager = new GameObject("MenuManager").AddComponent<MenuManager>();
        Set(_menuManager, "eventSystem", _eventSystem);
        // Order matters: index 0 is the main menu, which MenuManager.Start leaves active.
        Set(_menuManager, "menus", new AnimatorEvents[] { _mainMenu, _levelsMenu, _shopMenu, _fortuneMenu, _aeMenu });
        Set(_menuManager, "levelFinishBox", _finishBox.gameObject);
        Set(_menuManager, "endlessBox", _endlessBox.gameObject);
        _menuManager.AEMenu = _aeMenu;
        _menuManager.starsGO = _stars;
        _menuManager.starsGOTAC = _starPrizes;
        _menuManager.starsGOAnimators = Array.ConvertAll(_stars, _star => _star.GetComponent<Animator>());

        // The designs: a default of each type, and two of each in the shop
        _design.boxDesigns = new BoxDesign[] { BoxLook("Box1"), BoxLook("Box2") };
        _design.timeDesigns = new TimeDesign[] { TimeLook("Time1"), TimeLook("Time2") };
        _design.backgroundAndSidesDesigns = new BackgroundAndSidesDesign[] { BGSLook("Background1"), BGSLook("Background2") };
        Set(_design, "defaultBoxDesign", BoxLook("Default"));
        Set(_design, "defaultTimeDesign", TimeLook("Default"));
        Set(_design, "defaultBGSDesign", BGSLook("Default"));
        _design.buttonTapToRestart = _tapToRestart;
        _design.cornerLT = _corners[0];
        _design.timeBack = _timeBack;
        _design.miniStarGold = Blank("MiniStarGold", 1, 1);
        _design.prepareCharR = Blank("R", 1, 1);
        _design.prepareCharU = Blank("U", 1, 1);
        _design.prepareCharN = Blank("N", 1, 1);
        Set(_design, "boxRenderers", _boxRenderers);
        Set(_design, "background", _background);
        Set(_design, "corners", _corners);
        // timeFront is TimeMask's Image, the one TimeTick lives on.
        Set(_design, "timeFront", _timeTick.GetComponent<Image>());
        Set(_design, "timeHatch", _timeHatch);
        Set(_design, "timeText", _timeTick.timeText);
        Set(_design, "arrows", _arrows);

        // The controls, as an inspector wires them
        OnClick(_tapToRestart, _menuManager.ShowAEMenu);
        OnClick(_play, _game.PlayEndless);
        OnClick(_levelsButton, () => _mainMenu.SwitchWithDeactivate("Levels"), _scrollSnap.GoToStart);
        // In order: switch to the shop, refresh its coin text, update every item, then reset the
        // items' scroll.
        OnClick(_shopButton, () => _mainMenu.SwitchWithDeactivate("Shop"), () => _shop.UpdateText(false), _shop.CheckAll, _shop.BackToStartItemsSR);
        OnClick(_fortuneButton, () => _mainMenu.SwitchWithDeactivate("Fortune"), _fortune.UpdateText);
        OnClick(_achievements, _playServices.ShowAchievements);
        OnClick(_leaderboard, _playServices.ShowLeaderboard);
        OnClick(_sound, audioManager.SwitchSound);
        OnClick(_levelsBack, () => _levelsMenu.SwitchWithDeactivate("Back"));
        OnClick(_shopBack, () => _shopMenu.SwitchWithDeactivate("Back"));
        OnClick(_fortuneBack, () => _fortuneMenu.SwitchWithDeactivate("Back"));
        OnClick(_ads, _fortune.SetAndShowAds);
        for (int i = 0; i < _switches.Length; i++)
        {
            // The for loop's i is one variable shared by every pass, so each lambda captures its
            // own copy; otherwise every page button would see 4.
            int _page = i;
            OnClick(_switches[i], () => _scrollSnap.ClickToSwitch(_page));
        }
        OnClick(_lastPage, _scrollSnap.GoToEnd);
        Listen(_scrollView, EventTriggerType.BeginDrag, _scrollSnap.OnBeginDrag);
        // One entry for the drag's end: the snap handler runs first, then the swipe sound.
        Listen(_scrollView, EventTriggerType.EndDrag, _scrollSnap.OnDragEnd, () => audioManager.PlaySoundShot("SwipeMenu"));
        foreach (ShopItem _item in _items)
        {
            OnClick(_item.GetComponent<Button>(), _item.BuyOrUse);
        }
        // PlayNextLevel acts only when the next level button can be pressed.
        OnClick(_next, _menuManager.PlayNextLevel);
        OnClick(_restart, _game.PlayEndless);
        OnClick(_aeBack, _menuManager.BackFromAEMenu);
        OnClick(_rate, () => _playServices.CheckRateButton(true));
        OnClick(_later, () => _playServices.CheckRateButton(false));

        // The menus' transitions: the first event opens one, the last closes it
        Clip(_mainMenu, "Levels", "Reactivate", 0);
        Clip(_mainMenu, "Shop", "Reactivate", 1);
        Clip(_mainMenu, "Fortune", "Reactivate", 2);
        _mainMenu.GOs = new GameObject[] { _levelsMenu.gameObject, _shopMenu.gameObject, _fortuneMenu.gameObject };
        foreach (AnimatorEvents _menu in new AnimatorEvents[] { _levelsMenu, _shopMenu, _fortuneMenu })
        {
            // Each sub-menu's Back clip reactivates GOs[0], its only entry, the main menu.
            Clip(_menu, "Back", "Reactivate", 0);
            _menu.GOs = new GameObject[] { _mainMenu.gameObject };
        }
        // Show ends with ChangeTransition rather than the default DeactivateMain.
        Clip(_aeMenu, "Show", "ChangeTransition", 0, "ChangeTransition");
        Clip(_aeMenu, "ToMain", "Reactivate", 0);
        // ToMain and ToLevels pass 0 and 1, the main and levels menus in the GOs set on the next
        // line.
        Clip(_aeMenu, "ToLevels", "Reactivate", 1);
        _aeMenu.GOs = new GameObject[] { _mainMenu.gameObject, _levelsMenu.gameObject };
    }

    private static GameObject Make(string _name, Transform _parent, params Type[] _components)
    {
        GameObject _go = new GameObject(_name, _components);
        _go.transform.SetParent(_parent);
        return _go;
    }

    /// <summary>
    /// RectTransform is listed first, so it becomes the object's transform and the cast below
    /// holds; the size is set in canvas pixels.
    /// </summary>
    private static GameObject UI(string _name, Transform _parent, float _width, float _height, params Type[] _components)
    {
        Type[] _types = new Type[_components.Length + 1];
        _types[0] = typeof(RectTransform);
        _components.CopyTo(_types, 1);
        GameObject _go = Make(_name, _parent, _types);
        ((RectTransform)_go.transform).sizeDelta = new Vector2(_width, _height);
        return _go;
    }

    private static GameObject Label(string _name, Transform _parent, string _text)
    {
        // Every label is 400 by 80 pixels and uses the shared font.
        Text _label = UI(_name, _parent, 400, 80, typeof(Text)).GetComponent<Text>();
        _label.text = _text;
        _label.font = font;
        return _label.gameObject;
    }

    private static Button Btn(string _name, Transform _parent, string _text)
    {
        Button _button = UI(_name, _parent, 400, 120, typeof(Image), typeof(Button)).GetComponent<Button>();
        // A null text adds no label; level buttons and shop items pass null and add their own
        // labels.
        if (_text != null)
        {
            Label("Text", _button.transform, _text);
        }
        // The click sound is the first listener on every button.
        OnClick(_button, () => audioManager.PlaySoundShot("Click"));
        return _button;
    }

    private static AnimatorEvents Menu(string _name, Transform _parent)
    {
        AnimatorEvents _menu = UI(_name, _parent, 1080, 1920, typeof(AnimatorEvents)).GetComponent<AnimatorEvents>();
        // Every menu gets a Hide clip, the trigger MenuManager.HideMenu fires when a game starts.
        Clip(_menu, "Hide", "ChangeTransition", 0, "DeactivateMain");
        return _menu;
    }

    /// <summary>
    /// A transition clip: _first at its start (with _id when it takes one), _last at its end.
    /// </summary>
    private static void Clip(AnimatorEvents _menu, string _trigger, string _first, int _id, string _last = "DeactivateMain")
    {
        AnimationClip _clip = new AnimationClip { name = _trigger, length = TRANSITION_LENGTH };
        _clip.events = new AnimationEvent[]
        {
            new AnimationEvent { time = 0, functionName = _first, intParameter = _id },
            new AnimationEvent { time = TRANSITION_LENGTH, functionName = _last }
        };
        // Each clip is stored under its trigger name, so trigger strings used elsewhere ("Hide",
        // "Show", "ToMain", "ToLevels", "Levels", "Shop", "Fortune", "Back") must match these
        // names exactly.
        _menu.GetComponent<Animator>().AddClip(_trigger, _clip);
    }

    private static SidesCorrector MakeSides(GameObject _owner, bool _isColumn)
    {
        SidesCorrector _sides = _owner.AddComponent<SidesCorrector>();
        Set(_sides, "leftSideRenderer", Side("Left", _owner.transform));
        Set(_sides, "rightSideRenderer", Side("Right", _owner.transform));
        // Left and right renderers are children of the owner, and the flag marks column sides
        // apart from row sides.
        Set(_sides, "isColumn", _isColumn);
        return _sides;
    }

    private static SpriteRenderer Side(string _name, Transform _parent)
    {
        SpriteRenderer _renderer = Make(_name, _parent, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        // Starts with a 0.3 by 1 hidden-side sprite, the same size as the designs' side sprites.
        _renderer.sprite = Blank("SideHidden", 0.3f, 1);
        return _renderer;
    }

    private static void MakeLevelButton(Transform _group, int _groupID, int _number)
    {
        Button _button = Btn("Level" + _number, _group, null);
        Image[] _stars = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            _stars[i] = UI("Star" + (i + 1), _button.transform, 40, 40, typeof(Image)).GetComponent<Image>();
            // Three gray mini stars on each level button.
            _stars[i].sprite = Blank("MiniStarGray", 1, 1);
        }
        LevelButton _level = _button.gameObject.AddComponent<LevelButton>();
        // groupID is the button's page, 0 to 3.
        Set(_level, "groupID", _groupID);
        Set(_level, "levelIDText", Label("Text", _button.transform, "").GetComponent<Text>());
        Set(_level, "stars", _stars);
        Set(_level, "lockGO", UI("Lock", _button.transform, 60, 60, typeof(Image)));
        OnClick(_button, _level.SetLevel);
    }

    private static ShopItem MakeShopItem(Transform _parent, string _name, int _type, int _id, uint _price)
    {
        Button _button = Btn(_name, _parent, null);
        // The button's own Image becomes the item's image, which SetToStart fills with the
        // design's shop sprite.
        ShopItem _item = _button.gameObject.AddComponent<ShopItem>();
        Set(_item, "designType", (DesignManager.DesignType)_type);
        Set(_item, "id", _id);
        Set(_item, "price", _price);
        Set(_item, "image", _button.image);
        Set(_item, "priceText", Label("Price", _button.transform, "").GetComponent<Text>());
        return _item;
    }

    private static BoxDesign BoxLook(string _name)
    {
        return new BoxDesign { name = _name, shopSprite = Blank(_name, 1, 1), box = Blank(_name + "Box", 1, 1) };
    }

    private static TimeDesign TimeLook(string _name)
    {
        // Only Time2 turns the time text black when it is used.
        return new TimeDesign { name = _name, shopSprite = Blank(_name, 1, 1), timeBack = Blank(_name + "TimeBack", 1, 1), timeFront = Blank(_name + "TimeFront", 1, 1), timeHatch = Blank(_name + "TimeHatch", 1, 1), isBlackText = _name == "Time2" };
    }

    private static BackgroundAndSidesDesign BGSLook(string _name)
    {
        return new BackgroundAndSidesDesign
        {
            name = _name, shopSprite = Blank(_name, 1, 1), background = Blank(_name + "Background", 1, 1), side = Blank(_name + "Side", 0.3f, 1),
            corner = Blank(_name + "Corner", 0.42f, 0.42f), sideWin = Blank(_name + "SideWin", 0.3f, 1), sideLose = Blank(_name + "SideLose", 0.3f, 1),
            sideRight = Blank(_name + "SideOpen", 0.3f, 1), sideHidden = Blank(_name + "SideHidden", 0.3f, 1), sideDouble = Blank(_name + "SideDouble", 0.3f, 1)
        };
    }

    private static Sprite Blank(string _name, float _width, float _height)
    {
        // A sprite with only a name and a size in world units.
        return new Sprite(_name, _width, _height);
    }

    private static void OnClick(Button _button, params UnityAction[] _calls)
    {
        foreach (UnityAction _call in _calls)
        {
            _button.onClick.AddListener(_call);
        }
    }

    private static void Listen(GameObject _go, EventTriggerType _type, params UnityAction[] _calls)
    {
        EventTrigger.Entry _entry = new EventTrigger.Entry { eventID = _type };
        foreach (UnityAction _call in _calls)
        {
            // Each iteration's lambda keeps its own _call, since a foreach variable is fresh on
            // every pass; the event data passed in is ignored.
            _entry.callback.AddListener(_data => _call());
        }
        _go.GetComponent<EventTrigger>().triggers.Add(_entry);
    }

    /// <summary>
    /// Sets a serialized field, private ones too, as the inspector does.
    /// </summary>
    private static void Set(object _target, string _field, object _value)
    {
        // GetField does not return private fields declared on a base class, so each type up the
        // chain is searched in turn.
        for (Type _type = _target.GetType(); _type != null; _type = _type.BaseType)
        {
            FieldInfo _info = _type.GetField(_field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (_info != null)
            {
                _info.SetValue(_target, _value);
                return;
            }
        }
        // A field name that no class in the chain declares stops Build here rather than being
        // skipped.
        throw new MissingFieldException(_target.GetType().Name, _field);
    }
}
