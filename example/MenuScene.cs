/*
 * Builds the menu part of the scene in code and returns its SetupMain. It creates a root with
 * camera, transition, overlay and audio, then one panel per screen wired to its handlers, the
 * online and sign-in screens, the screen templates that SetupMain keeps, and the debug tools.
 * Panel is the common path for every screen: it makes an inactive child with a fade and a
 * UIAnimatedToogle, adds or reuses the screen component and fills its null list fields. Buttons go
 * through Button and Dress, which add a UIButton and a caption label, and handlers are joined to
 * onClick and widget events through EventDelegate. BuildDebug reads GameStateController.Get, so it
 * picks up whatever controller exists when Build runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The menu part of the game's scene, joined as the scene joins it: SetupMain with its panels
/// (inactive until a state opens them, each button with its UIEventListener), the screens that
/// SetupMain makes from prefabs, and the debug tools (test-cards panel, on-screen log).
/// </summary>
public static class MenuScene
{
    /// <summary>
    /// The inactive template root and the list item template shared by every scroll list. Build
    /// sets both before any helper reads them.
    /// </summary>
    static GameObject prefabs, listItem;

    public static SetupMain Build()
    {
        prefabs = new GameObject("MenuPrefabs");
        prefabs.SetActive(false);
        // The list item template: a sprite, a collider, a ScrollDropDownItem and a label child.
        listItem = Child(prefabs, "ListItem");
        listItem.AddComponent<UISprite>();
        listItem.AddComponent<BoxCollider>();
        listItem.AddComponent<ScrollDropDownItem>();
        Child(listItem, "Label").AddComponent<UILabel>();
        GameObject root = new GameObject("Setup");
        root.AddComponent<UIRoot>();
        SetupMain setup = root.AddComponent<SetupMain>();
        setup.resetShowIntro = false;
        setup.menuCamera = Child(root, "MenuCamera").AddComponent<Camera>();
        setup.gameTransition = Panel<UIAnimatedToogle>(root, "GameTransition");
        setup.overlay = Child(root, "Overlay").AddComponent<BoardOverlay>();
        Child(root, "Audio").AddComponent<SoundSetup>();

        SetupMenu menu = setup.menuPanel = Panel<SetupMenu>(root, "MainMenu");
        menu.defaultLayout = Child(menu.gameObject, "Buttons");
        // Each entry's handler is found by name on SetupMenu: "Offline" binds menu.OnOffline and
        // "VideoTutorial" binds menu.OnVideoTutorial. CreateDelegate throws ArgumentException when
        // no matching method exists.
        foreach (string entry in new[] { "Offline", "Online", "Options", "More", "Credits", "RuleBook", "Achievements", "Leaderboards", "VideoTutorial" })
            Button(menu.defaultLayout, entry, (EventDelegate.Callback)Delegate.CreateDelegate(typeof(EventDelegate.Callback), menu, "On" + entry));
        // The Quit button gets no click handler; instead a Quit component is added to its object.
        Button(menu.defaultLayout, "Quit").gameObject.AddComponent<Quit>();

        SetupIntro intro = setup.introPanel = Panel<SetupIntro>(root, "IntroScreen");
        intro.gameObject.AddComponent<UIWidget>();
        // The intro's video has no screen of its own: its root is the picture, and it starts
        // inactive.
        intro.video = Video(intro.gameObject, false);
        Button(intro.gameObject, "Introduction", intro.OnIntroduction);
        Button(intro.gameObject, "Skip", intro.OnMenu);

        SetupOffline offline = setup.offlinePanel = Panel<SetupOffline>(root, "OfflineScreen");
        offline.startButton = Button(offline.gameObject, "Start");
        offline.menuButton = Button(offline.gameObject, "Menu");
        // Each hero's mode selector has three select buttons, as PlayerMode shows.
        offline.geralt = PlayerMode(offline.gameObject, "Geralt", Character.Type.GERALT);
        offline.triss = PlayerMode(offline.gameObject, "Triss", Character.Type.TRISS);
        offline.yarpen = PlayerMode(offline.gameObject, "Yarpen", Character.Type.YARPEN);
        offline.dandelion = PlayerMode(offline.gameObject, "Dandelion", Character.Type.DANDELION);
        // Quest1, Quest3 and Quest5 fill UIQuestGoal's first three UISelectButton fields, in the
        // order Choice finds them.
        offline.questGoalSelector = Choice<UIQuestGoal>(offline.gameObject, "QuestGoal", "Quest1", "Quest3", "Quest5");

        SetupOptions options = setup.optionsPanel = Panel<SetupOptions>(root, "OptionsScreen");
        options.menuButton = Button(options.gameObject, "Menu");
        GameObject languages = Child(options.gameObject, "Language");
        foreach (string language in new[] { "PL", "EN" })
            Dress(Child(languages, language).AddComponent<UIToggle>(), language).group = 1;
        languages.AddComponent<DynamicLanguageSelection>();

        SetupMore more = setup.morePanel = Panel<SetupMore>(root, "MoreScreen");
        more.menuButton = Button(more.gameObject, "Menu");
        more.w3MoreUrl = "MoreUrl";
        more.twbaMoreUrl = "BoardGameUrl";
        more.eulaUrl = "EulaUrl";
        Button(more.gameObject, "MoreGames", more.OnClickW3More);
        Button(more.gameObject, "BoardGame", more.OnClickTwbaMore);
        Button(more.gameObject, "Eula", more.OnClickEula);

        SetupTutorial tutorial = setup.tutorialPanel = Panel<SetupTutorial>(root, "TutorialScreen");
        tutorial.backButton = Button(tutorial.gameObject, "Back");
        tutorial.nextButton = Button(tutorial.gameObject, "Next");
        tutorial.skipButton = Button(tutorial.gameObject, "Skip");

        // BuildOnline adds its screens under the root, BuildPrefabs puts its screens under the
        // inactive template root, and BuildDebug makes a separate top-level object.
        BuildOnline(setup, root);
        BuildPrefabs(setup);
        BuildDebug();
        return setup;
    }

    // The online menu, the status panel of sign-in and matchmaking, and the name/password sign-in.
    static void BuildOnline(SetupMain setup, GameObject root)
    {
        MenuOnline online = setup.menuOnlinePanel = Panel<MenuOnline>(root, "OnlineScreen");
        online.menuButton = Button(online.gameObject, "Menu");
        Dress(online.publicButtonListener, "Public");
        // The public and private listeners are captioned where they are. The private one also gets
        // a disabler, which MenuOnline keeps as privateButton.
        online.privateButton = Dress(online.privateButtonListener, "Private").gameObject.AddComponent<UIButtonDisabler>();
        // The game name input gets a label, and calls OnValidate on change and OnSubmit on submit.
        Input(online.GameNameInput, online.OnValidate, online.OnSubmit);
        online.customizePanelPublicToogle = Panel<UIAnimatedToogle>(online.gameObject, "CustomizePublic");
        online.customizePanelPrivateToogle = Panel<UIAnimatedToogle>(online.gameObject, "CustomizePrivate");
        online.customizePanelPublic = online.customizePanelPublicToogle.gameObject;
        online.customizePanelPrivate = online.customizePanelPrivateToogle.gameObject;
        Button(online.gameObject, "CustomizePublic", online.OnCustomizePublic);
        Button(online.gameObject, "CustomizePrivate", online.OnCustomizePrivate);
        // Six variant lists are set by field name. For "players" and "Public", the field
        // playersPublicVariant gets a list named playersPublic, built under the public customize
        // panel. A missing field makes GetField return null and SetValue throw.
        foreach (string list in new[] { "players", "questGoal", "timeLimit" })
            foreach (string kind in new[] { "Public", "Private" })
                typeof(MenuOnline).GetField(list + kind + "Variant").SetValue(online,
                    ScrollList<UIVariantList>(kind == "Public" ? online.customizePanelPublic : online.customizePanelPrivate, list + kind));

        SetupMatchmaking matchmaking = setup.matchmakingPanel = Panel<SetupMatchmaking>(root, "MatchmakingScreen");
        matchmaking.menuButton = Button(matchmaking.gameObject, "Menu");
        // The vote button's listener sits on a fading Vote panel, so the button shows and hides
        // with it.
        matchmaking.startButtonListener = Panel<UITweenable>(matchmaking.gameObject, "Vote").gameObject.AddComponent<UIEventListener>();
        Dress(matchmaking.startButtonListener, "Vote");
        matchmaking.players = Panel<UITweenable>(matchmaking.gameObject, "Players");
        matchmaking.vote = Panel<UITweenable>(matchmaking.gameObject, "Voted");
        matchmaking.messageController = Child(matchmaking.gameObject, "Messages").AddComponent<SetupMessageController>();
        // Message template under the prefab root, with a scale tween on its Spinner child. The
        // controller holds it as setupMessagePrefab.
        GameObject message = Child(prefabs, "Message");
        message.AddComponent<Animation>();
        message.AddComponent<SetupMessage>().tweenSpeener = Child(message, "Spinner").AddComponent<TweenScale>();
        matchmaking.messageController.setupMessagePrefab = message;

        SetupLogin login = setup.loginPanel = Panel<SetupLogin>(root, "LoginScreen");
        // GetComponent reads a UISignIn already on the login object; none is added here.
        UISignIn signIn = login.GetComponent<UISignIn>();
        login.loginFailed = Panel<UITweenable>(login.gameObject, "LoginFailed");
        Child(login.loginFailed.gameObject, "Label").AddComponent<UILabel>().text = "Sign-in failed";
        Input(signIn.UserNameInput, signIn.OnValidate, signIn.OnSubmit);
        Input(signIn.PasswordInput, signIn.OnValidate, signIn.OnSubmit);
        Dress(signIn.SubmitButton, "SignIn");
        // A submit click runs the sign-in's OnSubmitButton first and the login's Authenticate
        // second, in the order they are added.
        EventDelegate.Add(signIn.SubmitButton.onClick, signIn.OnSubmitButton);
        EventDelegate.Add(signIn.SubmitButton.onClick, login.Authenticate);
    }

    // The screens SetupMain copies from prefabs on every visit.
    static void BuildPrefabs(SetupMain setup)
    {
        // Prefab builds the screen and also writes its object through out into SetupMain's
        // template field.
        SetupRuleBook ruleBook = Prefab<SetupRuleBook>("RuleBookScreen", out setup.ruleBookPanelPrefab);
        ruleBook.menuButton = Button(ruleBook.gameObject, "Menu");
        ruleBook.previousButton = Button(ruleBook.gameObject, "Previous");
        ruleBook.nextButton = Button(ruleBook.gameObject, "Next");
        // Three rule book pages, Page1 to Page3, each with a localized texture.
        ruleBook.pages = new GameObject[3];
        for (int i = 0; i < ruleBook.pages.Length; i++)
            (ruleBook.pages[i] = Child(ruleBook.gameObject, "Page" + (i + 1))).AddComponent<LocalizeUITexture>();

        SetupCredits credits = Prefab<SetupCredits>("CreditsScreen", out setup.creditsPanelPrefab);
        credits.menuButton = Button(credits.gameObject, "Menu");
        Localized(credits.creditsScrollView.gameObject, "CreditsText");
        // The website button sits under the credits scroll view, beside the credits text.
        Button(credits.creditsScrollView.gameObject, "Website").gameObject.AddComponent<OpenUrlOnClick>().url = "CreditsUrl";

        SetupAchievements achievements = Prefab<SetupAchievements>("AchievementsScreen", out setup.achievementsPanelPrefab);
        achievements.menuButton = Button(achievements.gameObject, "Menu");
        // The grid sits inside the scroll view, and its items come from the template made next.
        achievements.grid = Grid(achievements.itemsScrollView);
        achievements.itemPrefab = Child(prefabs, "Achievement");
        AchievementItem achievement = achievements.itemPrefab.AddComponent<AchievementItem>();

        SetupLeaderboards leaderboards = Prefab<SetupLeaderboards>("LeaderboardsScreen", out setup.leaderboardsPanelPrefab);
        leaderboards.menuButton = Button(leaderboards.gameObject, "Menu");
        leaderboards.grid = Grid(leaderboards.itemsScrollView);
        leaderboards.itemPrefab = Child(prefabs, "Score");
        leaderboards.itemPrefab.AddComponent<LeaderboardItem>();
        leaderboards.myScore = Child(leaderboards.gameObject, "MyScore").AddComponent<LeaderboardItem>();

        SetupVideoTutorial videos = Prefab<SetupVideoTutorial>("VideoTutorialsScreen", out setup.videoTutorialPrefab);
        Button(videos.gameObject, "Menu", videos.OnMenu);
        videos.tutorials = new[] { "1", "2" };
        videos.videoList = Child(videos.gameObject, "List");
        // The scroll view moves under the List child, so the grid made next also lives under it.
        videos.itemsScrollView.transform.parent = videos.videoList.transform;
        videos.grid = Grid(videos.itemsScrollView);
        videos.itemPrefab = Child(prefabs, "Tutorial");
        videos.itemPrefab.AddComponent<UIButton>();
        VideoTutorialItem tutorialItem = videos.itemPrefab.AddComponent<VideoTutorialItem>();
        // The title and description labels of the achievement and tutorial templates get
        // UIDynamicLocalize without a key here, unlike Localized, which sets one.
        foreach (UILabel label in new[] { achievement.titleLabel, achievement.descriptionLabel, tutorialItem.titleLabel, tutorialItem.descriptionLabel })
            label.gameObject.AddComponent<UIDynamicLocalize>();
        // This video has its own screen: its root is active and the Screen child, which is the
        // picture, starts hidden.
        videos.video = Video(videos.gameObject, true);

        SetupOnline onlineSetup = Prefab<SetupOnline>("OnlineSetupScreen", out setup.onlinePanelPrefab);
        onlineSetup.readyButton = Button(onlineSetup.gameObject, "Ready");
        onlineSetup.menuButton = Button(onlineSetup.gameObject, "Menu");
        onlineSetup.geralt = Select(onlineSetup.gameObject, "ChooseGeralt");
        onlineSetup.triss = Select(onlineSetup.gameObject, "ChooseTriss");
        onlineSetup.yarpen = Select(onlineSetup.gameObject, "ChooseYarpen");
        onlineSetup.dandelion = Select(onlineSetup.gameObject, "ChooseDandelion");
        onlineSetup.questGoalSelector = Choice<UIQuestGoal>(onlineSetup.gameObject, "QuestGoal", "Quest1", "Quest3", "Quest5");
        // NoLimit, Limit3 and Limit1 fill UITimeLimit's first three UISelectButton fields, in the
        // order Choice finds them.
        onlineSetup.timeLimitSelector = Choice<UITimeLimit>(onlineSetup.gameObject, "TimeLimit", "NoLimit", "Limit3", "Limit1");

        SetupGameEnd gameEnd = Prefab<SetupGameEnd>("GameEndScreen", out setup.gameEndPanelPrefab);
        gameEnd.menuButton = Button(gameEnd.gameObject, "Menu");
        gameEnd.startButton = Button(gameEnd.gameObject, "PlayAgain");
        gameEnd.placePositions = new Transform[4];
        for (int i = 0; i < 4; i++)
            (gameEnd.placePositions[i] = Child(gameEnd.gameObject, "Place" + (i + 1)).transform).localPosition = new Vector3(-300 + 200 * i, 0, 0);
        foreach (string hero in new[] { "geralt", "triss", "yarpen", "dandelion" })
        {
            // The object name capitalizes the first letter, so "yarpen" gives Yarpen. The
            // lowercase string is the SetupGameEnd field that receives the place.
            UIPlayerPlace place = Child(gameEnd.gameObject, char.ToUpper(hero[0]) + hero.Substring(1)).AddComponent<UIPlayerPlace>();
            place.completAsFirstFlag = Child(place.gameObject, "CompletedFirst");
            typeof(SetupGameEnd).GetField(hero).SetValue(gameEnd, place);
        }
    }

    // The debug tools, shown in debug mode: the test-cards panel and the on-screen log.
    static void BuildDebug()
    {
        GameObject debug = new GameObject("Debug");
        // Util.Debug is written in full because plain Debug would resolve to UnityEngine.Debug
        // here.
        debug.AddComponent<Util.Debug>();
        GameObject panel = Child(debug, "TestCards");
        panel.SetActive(false);
        TestCards testCards = panel.AddComponent<TestCards>();
        // The controller is read once, when this runs, and kept on the test-cards panel.
        testCards.GameStateController = GameStateController.Get;
        testCards.tweenPanel = Panel<UITweenable>(panel, "Lists");
        testCards.deckScrollList = ScrollList<ButtonScrollList>(testCards.tweenPanel.gameObject, "Decks");
        testCards.cardScrollList = ScrollList<ButtonScrollList>(testCards.tweenPanel.gameObject, "Cards");
        // shwoToogle is captioned ShowTestCards and gets a UIButton if it has none.
        Dress(testCards.shwoToogle, "ShowTestCards");
        Dress(testCards.UIDrawButton, "Draw");
        // The draw button's click calls HandleDrawCardClick.
        EventDelegate.Add(testCards.UIDrawButton.onClick, testCards.HandleDrawCardClick);
        panel.SetActive(true);
    }

    // A video player: the picture (which a tap shows or hides the controls on), the controls and the subtitles.
    static SetupVideo Video(GameObject parent, bool ownScreen)
    {
        GameObject go = Child(parent, "Video");
        go.SetActive(false);
        SrtSubtitles subtitles = go.AddComponent<SrtSubtitles>();
        SetupVideo video = go.AddComponent<SetupVideo>();
        GameObject screen = Child(go, "Screen");
        // With its own screen, the picture is the Screen child. Otherwise the picture is the root,
        // and Screen only carries the tap collider, the controls and the subtitles.
        video.video = ownScreen ? screen : go;
        video.toggleControlsCollider = screen;
        video.controls = Child(screen, "Controls");
        subtitles.label.transform.parent = screen.transform;
        subtitles.label.name = "Subtitles";
        // Progress bar, time label and play/pause button move under the controls, so they show and
        // hide with them.
        foreach (Component control in new Component[] { video.progress, video.timeLabel, video.playPauseButton })
            control.transform.parent = video.controls.transform;
        video.progress.name = "Seek";
        // Dress has just made sure the play/pause control has a UIButton, so GetComponent finds
        // it.
        EventDelegate.Add(Dress(video.playPauseButton, "PlayPause").GetComponent<UIButton>().onClick, video.onPlayPause);
        EventDelegate.Add(video.progress.onChange, video.SetVideoProgressTime);
        Button(video.controls, "Close", video.onClose);
        // When ownScreen is true, the root is active and the picture hidden. When it is false, the
        // root is hidden and the picture active, so the whole player appears as soon as its root
        // is shown.
        screen.SetActive(!ownScreen);
        go.SetActive(ownScreen);
        return video;
    }

    /// <summary>
    /// Three select buttons per hero, named for example TrissHuman, TrissAI and TrissOff.
    /// </summary>
    static UIPlayerMode PlayerMode(GameObject parent, string hero, Character.Type type)
    {
        UIPlayerMode mode = Child(parent, hero).AddComponent<UIPlayerMode>();
        mode.characterType = type;
        mode.human = Select(mode.gameObject, hero + "Human");
        mode.ai = Select(mode.gameObject, hero + "AI");
        mode.disabled = Select(mode.gameObject, hero + "Off");
        return mode;
    }

    // A selector of three UISelectButtons kept in its fields in declaration order.
    static T Choice<T>(GameObject parent, string name, params string[] options) where T : MonoBehaviour
    {
        T choice = Child(parent, name).AddComponent<T>();
        // Only public fields of type UISelectButton count, and options[i] goes to the i-th of
        // them. A type with fewer such fields than options runs the index out of range.
        FieldInfo[] fields = Array.FindAll(typeof(T).GetFields(), f => f.FieldType == typeof(UISelectButton));
        for (int i = 0; i < options.Length; i++)
            fields[i].SetValue(choice, Select(choice.gameObject, options[i]));
        return choice;
    }

    static UISelectButton Select(GameObject parent, string name)
    {
        UISelectButton select = Dress(Child(parent, name).AddComponent<UISelectButton>(), name);
        // Select reads selectedMark right after adding the component and gives it a "(selected)"
        // label.
        Child(select.selectedMark.gameObject, "Label").AddComponent<UILabel>().text = "(selected)";
        return select;
    }

    /// <summary>
    /// Every scroll list shares the list item template and starts with an empty button list. Its
    /// parent button is captioned name + "List" and calls OnClick when clicked.
    /// </summary>
    static T ScrollList<T>(GameObject parent, string name) where T : ButtonScrollList
    {
        T list = Child(parent, name).AddComponent<T>();
        list.itemPrefab = listItem;
        list.mButtonList = new List<ScrollDropDownItem>();
        list.scrollBar.gameObject.AddComponent<UISprite>();
        Dress(list.parentButton, name + "List");
        EventDelegate.Add(list.parentButton.GetComponent<UIButton>().onClick, list.OnClick);
        return list;
    }

    /// <summary>
    /// Makes a Grid child of the scroll view with a UIGrid and returns its object.
    /// </summary>
    static GameObject Grid(UIScrollView view)
    {
        GameObject grid = Child(view.gameObject, "Grid");
        grid.AddComponent<UIGrid>();
        return grid;
    }

    /// <summary>
    /// Gives the input a label child and appends the change and submit handlers. It is used for the
    /// game name and both sign-in fields.
    /// </summary>
    static void Input(UIInput input, EventDelegate.Callback onChange, EventDelegate.Callback onSubmit)
    {
        input.label = Child(input.gameObject, "Label").AddComponent<UILabel>();
        EventDelegate.Add(input.onChange, onChange);
        EventDelegate.Add(input.onSubmit, onSubmit);
    }

    /// <summary>
    /// Makes a label child named after its key and localized by that key.
    /// </summary>
    static void Localized(GameObject parent, string key)
    {
        Child(parent, key).AddComponent<UILabel>().gameObject.AddComponent<UIDynamicLocalize>().key = key;
    }

    // A screen: inactive until its state opens it, with the short fade its UIAnimatedToogle plays.
    static T Panel<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = Child(parent, name);
        go.SetActive(false);
        go.AddComponent<TweenAlpha>().duration = 0.25f;
        go.AddComponent<UIAnimatedToogle>();
        // GetComponent comes first, so a component already added along with the fade and toggle is
        // reused instead of added twice. This happens when T is UIAnimatedToogle itself.
        T panel = go.GetComponent<T>() ?? go.AddComponent<T>();
        // Public fields that are null and of a list type get a new empty instance, such as an
        // empty List for a List field. Arrays and fields already set are left as they are.
        foreach (FieldInfo f in typeof(T).GetFields())
            if (f.GetValue(panel) == null && typeof(IList).IsAssignableFrom(f.FieldType) && !f.FieldType.IsArray)
                f.SetValue(panel, Activator.CreateInstance(f.FieldType));
        return panel;
    }

    // A prefab: an active screen kept under the inactive prefab root, so that only its copies come alive.
    static T Prefab<T>(string name, out GameObject prefab) where T : Component
    {
        T panel = Panel<T>(prefabs, name);
        prefab = panel.gameObject;
        prefab.SetActive(true);
        return panel;
    }

    // A button with its UIEventListener; the handler given is joined as the inspector joins it (UIButton.onClick), its label shows its name.
    static UIButtonDisabler Button(GameObject parent, string name, EventDelegate.Callback onClick = null)
    {
        UIEventListener listener = Child(parent, name).AddComponent<UIEventListener>();
        Dress(listener, name);
        // Dress has just made sure a UIButton exists, so GetComponent finds it.
        if (onClick != null) EventDelegate.Add(listener.GetComponent<UIButton>().onClick, onClick);
        // The returned disabler is what the panels store as their buttons.
        return listener.gameObject.AddComponent<UIButtonDisabler>();
    }

    // Names a clickable object, gives it a UIButton and a label with its caption.
    static T Dress<T>(T control, string caption) where T : Component
    {
        control.name = caption;
        // An existing UIButton is kept, so a control that already has one does not get a second.
        if (control.GetComponent<UIButton>() == null) control.gameObject.AddComponent<UIButton>();
        Child(control.gameObject, "Label").AddComponent<UILabel>().text = caption;
        return control;
    }

    /// <summary>
    /// Setting transform.parent keeps the new object's world position, so it starts at the world
    /// origin.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }
}
