/*
 * Builds the boot objects, then builds the menu or a level each time a scene loads, and lets a
 * caller drive the game with text commands. Run splits a command and captures the console while
 * Execute performs it. Execute advances frames through Engine.Step, then Changes compares the new
 * Screen text with the previous one kept in _shown. Find looks up a named object's component and
 * Number parses arguments; bad input raises CommandException. The scene builders create objects
 * with Add, Text and Button, and Set writes their private serialized fields by reflection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Rewired;
using RootMotion.FinalIK;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VelraVel.Common.Runtime.Gui;
using Object = UnityEngine.Object;

/// <summary>
/// Raised for an unknown command or a missing or unusable argument; the reading loop prints its
/// message and carries on with the next line.
/// </summary>
public class CommandException : Exception
{
    public CommandException(string message) : base(message) { }
}

/// <summary>
/// The engine's part: puts the boot objects and each scene together in code as Unity would load them
/// (objects, components, serialized fields and the editor's event wiring), runs the frames, turns
/// commands into touches, clicks and contacts, and prints what the screen shows.
/// </summary>
public class Game
{
    /// <summary>
    /// Converts the seconds of a wait into frames: "wait 0.5" rounds 0.5 * 60 to 30 steps.
    /// </summary>
    private const int FramesPerSecond = 60;

    /// <summary>
    /// The lines of the last printed screen; it is empty before the first Changes call, so that
    /// call reports nothing as gone.
    /// </summary>
    private string[] _shown = new string[0];

    public Game()
    {
        // With the invariant culture, floats, vectors and the "0.00" format print with a dot on
        // any machine, and Number's parse matches that.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.Reset();
        // Subscribed before the first LoadScene so that the menu load already builds the menu; any
        // scene not named "Menu" is built as a level.
        SceneManager.sceneLoaded += (scene, mode) => Engine.Load(scene.name == "Menu" ? BuildMenu : BuildLevel);
        // The game assembly's load-time initializers run before any boot or scene object is built.
        Engine.RunInitializeOnLoadMethods(typeof(LevelController).Assembly);
        Engine.Load(BuildBoot);
        SceneManager.LoadScene("Menu");
        // One frame runs here so the menu is past its first frame before the first command.
        Engine.Step();
    }

    /// <summary>Runs one command and returns what was printed meanwhile, then the screen.</summary>
    public string Run(string line)
    {
        // Empty entries are dropped, so doubled spaces do not shift argument positions; the
        // reading loop skips blank lines, so words[0] exists.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // After quit no screen is printed. If Execute throws a CommandException, Printed restores
        // the console and the exception leaves Run before Changes, so _shown keeps the previous
        // screen.
        return "> " + line + Environment.NewLine + Printed(() => Execute(words)) + (words[0] == "quit" ? string.Empty : Changes());
    }

    /// <summary>What the game and the services print while the action runs.</summary>
    public static string Printed(Action action)
    {
        var printed = new StringWriter();
        var console = Console.Out;
        // Everything written to Console.Out during the action goes into the buffer rather than to
        // the real output.
        Console.SetOut(printed);
        try {
            action();
        } finally {
            // Restored in finally so that a throwing command does not leave the console
            // redirected.
            Console.SetOut(console);
        }
        return printed.ToString();
    }

    /// <summary>The scene and its shown screens, then each line of the screen that changed, and what went.</summary>
    private string Changes()
    {
        var shown = _shown;
        // Splitting drops empty lines. Screen always writes its header line first, so _shown[0]
        // exists.
        _shown = Screen().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        // Compares only the header's key. "[Level] InGame, Stats" keys as "[Level", so a change in
        // shown screens still counts as the same scene.
        var sameScene = shown.Length > 0 && Key(shown[0]) == Key(_shown[0]);
        // Gone lines are reported only within one scene, and by key: a text whose value changed
        // keeps its key and is not reported gone. After a scene change nothing is reported gone.
        var gone = sameScene ? shown.Skip(1).Select(Key).Except(_shown.Select(Key)).Select(k => "  gone: " + k.TrimStart()) : Enumerable.Empty<string>();
        // The header is always printed. Another line prints only if it is not identical to a line
        // of the previous screen; Except also drops duplicate lines.
        return string.Concat(_shown.Take(1).Concat(_shown.Skip(1).Except(shown)).Concat(gone).Select(l => l + Environment.NewLine));
    }

    /// <summary>
    /// The part of a line before its first separator. "  Coins: 500" gives "  Coins", "  Bike at
    /// (...)" gives "  Bike", and a popup line, which has no separator, is its own key.
    /// </summary>
    private static string Key(string line) => line.Split(new[] { ": ", " at ", " animator", "] " }, 2, StringSplitOptions.None)[0];

    private void Execute(string[] words)
    {
        switch (words[0]) {
            case "wait":
                // Rounds to whole frames; a zero or negative wait steps nothing. Wait returns
                // without the extra step below.
                for (var i = Math.Round(Number(words, 1) * FramesPerSecond); i > 0; i--) {
                    Engine.Step();
                }
                return;
            case "down":
                // Each pointer call gets a new event data on the current event system.
                Find<IPointerDownHandler>(words, 1).OnPointerDown(new PointerEventData(EventSystem.current));
                break;
            case "up":
                Find<IPointerUpHandler>(words, 1).OnPointerUp(new PointerEventData(EventSystem.current));
                break;
            case "tap":
                // Each half steps one frame of its own, so a tap takes two frames with the pointer
                // held during the first.
                Execute(new[] { "down", words[1] });
                Execute(new[] { "up", words[1] });
                return;
            case "click":
                // Invokes the button's listeners directly, with no pointer events.
                Find<Button>(words, 1).onClick.Invoke();
                break;
            case "touch":
                // Both names must resolve to a shown collider, or Find throws before any contact
                // is made.
                Engine.Contact(Find<Collider>(words, 1), Find<Collider>(words, 2));
                break;
            case "place":
                // Sets the world position, not the local one.
                Find<Transform>(words, 1).position = new Vector3(Number(words, 2), Number(words, 3), Number(words, 4));
                break;
            case "offline":
            case "online":
                // Only the reachability flag changes; InternetChecker reports from this flag.
                Application.internetReachability = words[0] == "online" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
                break;
            case "quit":
                // Returns without stepping; Run then prints no screen.
                Engine.Quit();
                return;
            default:
                throw new CommandException("Commands: wait SECONDS, down/up/tap NAME, click NAME, touch A B, place NAME X Y Z, offline, online, quit");
        }
        // One frame after every action except wait, tap and quit lets components react before the
        // screen is read.
        Engine.Step();
    }

    /// <summary>The shown screens, each text shown, open popups, animators and the objects in the world.</summary>
    public string Screen()
    {
        var screen = new StringBuilder();
        // FindObjectsOfType returns only active objects, so hidden screens are left out of the
        // header.
        screen.AppendLine("[" + SceneManager.GetActiveScene().name + "] " + string.Join(", ", Object.FindObjectsOfType<BaseScreen>().Select(s => s.name)));
        // Texts that are empty or unset are not listed.
        foreach (var text in Object.FindObjectsOfType<Text>().Where(t => !string.IsNullOrEmpty(t.text))) {
            // White is the default and prints no colour; the highlight colour of a leaderboard
            // cell prints as "(yellow)".
            var color = text.color.Equals(Color.white) ? string.Empty : " (" + ColorName(text.color) + ")";
            // Newlines are flattened because Changes compares the screen line by line.
            screen.AppendLine("  " + text.name + ": " + text.text.Replace("\n", " ") + color);
        }
        foreach (var popup in Object.FindObjectsOfType<Popup>()) {
            screen.AppendLine("  popup " + popup.name);
        }
        // Animators that have no current state and no parameters are left out.
        foreach (var animator in Object.FindObjectsOfType<Animator>().Where(a => a.CurrentState != null || a.Parameters.Count > 0)) {
            // Floats print with two decimals so that small changes stay readable; other values use
            // their ToString.
            var values = animator.Parameters.Select(p => p.Key + "=" + (p.Value is float f ? f.ToString("0.00") : p.Value));
            // A null current state is filtered out, so only the parameters are printed.
            screen.AppendLine("  " + animator.name + " animator: " + string.Join(" ", new[] { animator.CurrentState }.Concat(values).Where(v => v != null)));
        }
        foreach (var renderer in Object.FindObjectsOfType<Renderer>()) {
            // Only the first material is read; a zero texture offset is left off the line.
            var offset = renderer.materials[0].GetTextureOffset("_MainTex");
            screen.AppendLine("  " + renderer.name + " at " + renderer.transform.position + (offset.x == 0 && offset.y == 0 ? string.Empty : " texture offset " + offset));
        }
        return screen.ToString();
    }

    /// <summary>
    /// Only exact green, red and yellow are named; any other colour prints its component values.
    /// </summary>
    private static string ColorName(Color color) =>
        color.Equals(Color.green) ? "green" : color.Equals(Color.red) ? "red" : color.Equals(Color.yellow) ? "yellow" : color.ToString();

    /// <summary>The component T of the shown object of that name (an instantiated one's name ends in "(Clone)").</summary>
    private static T Find<T>(string[] words, int index)
    {
        // A missing name argument throws CommandException instead of an index error.
        var name = words.Length > index ? words[index] : throw new CommandException("Missing name: " + string.Join(" ", words));
        // Matches the exact name or the name plus "(Clone)", so an instantiated copy answers to
        // its prefab's name. Only active objects are searched.
        var found = Object.FindObjectsOfType<Transform>().Where(t => t.name == name || t.name == name + "(Clone)").Select(t => t.GetComponent<T>());
        // The first match that has a T wins; objects of that name without a T are skipped.
        return found.FirstOrDefault(c => c != null) ?? throw new CommandException("Nothing shown named " + name + " has a " + typeof(T).Name);
    }

    /// <summary>
    /// Both a missing argument and a value that is not a float throw CommandException.
    /// </summary>
    private static float Number(string[] words, int index) =>
        words.Length > index && float.TryParse(words[index], NumberStyles.Float, CultureInfo.InvariantCulture, out var value)
            ? value : throw new CommandException("Missing number: " + string.Join(" ", words));

    #region Scenes

    private static void BuildBoot()
    {
        // Each level's scene name equals its id. Those scenes are not named "Menu", so loading one
        // builds a level.
        var levels = new[] { Level("level-1"), Level("level-2"), Level("level-3") };
        // Chapter-1 holds levels 1 and 2 and is open; chapter-2 holds level 3 and starts locked.
        // The list order makes chapter-2 index 1.
        Set(new GameObject("LevelManager").AddComponent<LevelManager>(), ("_levelCollections", new List<LevelCollection> {
            Collection("chapter-1", false, levels[0], levels[1]),
            Collection("chapter-2", true, levels[2])
        }));
        new GameObject("InAppPurchaseManager").AddComponent<InAppPurchaseManager>();
    }

    private static void BuildMenu()
    {
        var menu = new GameObject("Menu").transform;

        var widget = Add("CurrencyWidget", menu);
        var coins = Text("Coins", widget.transform);
        // Both effects animate the coins text.
        Set(widget.AddComponent<CurrencyWidget>(), ("_currencyText", coins), ("_currencyMultiplierText", Text("Multiplier", widget.transform)),
            ("_earnEffect", Effect("EarnEffect", widget.transform, coins)), ("_spendEffect", Effect("SpendEffect", widget.transform, coins)));

        // The coin pack is used both as a store item and as the prompt's product, so the two share
        // one product asset.
        var coinPack = Product<ProductData>("CoinPack", "Coin pack", "500 coins", Cost<InAppPurchaseCost>(("_productId", "coin_pack")), ("_action", Coins(500)));
        // Unlocking chapter-2 costs 100 coins, paid from the currency shown in the widget.
        var unlockChapter2 = Product<UnlockLevelCollectionProductData>("UnlockChapter2", "Unlock chapter 2", "Level 3 for 100 coins",
            Cost<CurrencyCost>(("_price", 100)), ("_levelCollectionId", "chapter-2"));
        StoreItem(menu, coinPack);
        StoreItem(menu, Product<ProductData>("FreeCoins", "Free coins", "50 coins for an advert", Cost<RewardedInterstitialAdCost>(("_zoneId", "rewarded")), ("_action", Coins(50))));
        StoreItem(menu, Product<ProductData>("LifeCoins", "Coins for a life", "25 coins for one life", Cost<LifeCost>(("_cost", 1)), ("_action", Coins(25))));
        StoreItem(menu, unlockChapter2);

        var prompts = Add("Prompts", menu);
        // The prompt object carries both prompt components.
        var prompt = Set(prompts.AddComponent<StoreItemPrompt>(), ("_product", coinPack));
        Button("CoinPackPrompt", menu, prompt.ShowPrompt);
        var unlockPrompt = Set(prompts.AddComponent<UnlockLevelCollectionPrompt>(), ("_products", new[] { unlockChapter2 }));
        // Index 1 is chapter-2, by the order set in BuildBoot.
        Button("Chapter2", menu, () => unlockPrompt.ShowPrompt(LevelManager.Instance.LevelCollections[1]));

        var bestTime = Add("BestTime", menu);
        // Both visuals read level-1's stored data, and each writes to a text field on its own
        // object.
        Set(bestTime.AddComponent<BestTimeVisuals>(), ("_levelId", "level-1"), ("_textField", bestTime.AddComponent<TextField>()),
            ("_achievementAnimator", Add("BestTimeAchievement", bestTime.transform, typeof(Animator)).GetComponent<Animator>()));
        var deaths = Add("Deaths", menu);
        Set(deaths.AddComponent<DeathCountVisuals>(), ("_levelId", "level-1"), ("_textField", deaths.AddComponent<TextField>()));

        var signIn = Add("SignInButton", menu, typeof(Animator));
        var signInVisuals = Set(signIn.AddComponent<SocialAuthenticationButtonVisuals>(), ("_animator", signIn.GetComponent<Animator>()));
        // Both buttons call into the same visuals component, which drives the SignInButton
        // animator.
        Button("SignIn", signIn.transform, signInVisuals.PromptUserLogin);
        Button("SignOut", signIn.transform, signInVisuals.LogUserOut);

        foreach (var levelId in new[] { "level-1", "level-2", "level-3" }) {
            // A level-select button: a level of a locked collection does not start.
            Button("Play-" + levelId, menu, () => {
                // Locked is read when the button is clicked, not when the menu is built. First
                // throws if no collection holds the id; the three ids built here all exist in
                // BuildBoot.
                if (!LevelManager.Instance.LevelCollections.SelectMany(c => c.Levels).First(l => l.UniqueId == levelId).Locked) {
                    LevelManager.Instance.LoadLevel(levelId);
                }
            });
        }
    }

    private static void BuildLevel()
    {
        var level = new GameObject("Level").transform;
        // The button lambdas capture this variable. It is assigned at the end of the build, so
        // those buttons work only after BuildLevel returns.
        LevelController levelController = null;

        // The rider prefab: an asset, so it lies outside the live scene.
        var prefabs = Add("Prefabs", level);
        // An inactive object gets no frame updates and is skipped by FindObjectsOfType, so the
        // rider template neither runs nor shows.
        prefabs.SetActive(false);
        var rider = Add("Rider", prefabs.transform, typeof(Rigidbody), typeof(RagdollUtility), typeof(BodyTrigger));
        rider.GetComponent<Rigidbody>().isKinematic = true;
        rider.AddComponent<Collider>().isTrigger = true;
        // The hip target sits 1.5 up; the forward and backward poses are offset by half a unit
        // either side of it.
        Set(rider.AddComponent<BikerPositionAnimations>(), ("_target", Add("HipTarget", rider.transform, 0, 1.5f, typeof(Renderer)).transform),
            ("_forwardAnimationTarget", Add("ForwardPose", rider.transform, 0.5f, 1.5f).transform), ("_backwardAnimationTarget", Add("BackwardPose", rider.transform, -0.5f, 1.5f).transform));

        var bike = Add("Bike", level, typeof(Collider), typeof(Renderer));
        var bikeController = bike.AddComponent<BikeController>();
        // The three hip weights sit one unit up, at x = 0, 1 and -1, and correspond to the rider's
        // active, forward and backward poses.
        var character = Set(Add("Character", bike.transform).AddComponent<BikeCharacterController>(), ("_characterPrefab", rider), ("_bikeController", bikeController),
            ("_activeHipPositionWeight", Add("ActiveHip", bike.transform, 0, 1).transform), ("_forwardHipPositionWeight", Add("ForwardHip", bike.transform, 1, 1).transform),
            ("_backwardHipPositionWeight", Add("BackwardHip", bike.transform, -1, 1).transform));

        Add("Ground", level, typeof(Collider));
        var checkpoints = Add("Checkpoints", level).AddComponent<CheckpointManager>();
        // Checkpoints are collected in child order, and the last one is the finish, so Finish must
        // stay last here.
        foreach (var (name, x) in new[] { ("Checkpoint1", 10f), ("Checkpoint2", 20f), ("Finish", 30f) }) {
            // Trigger colliders, so passing a checkpoint does not count as a crash.
            Add(name, checkpoints.transform, x, 0, typeof(Checkpoint), typeof(Collider)).GetComponent<Collider>().isTrigger = true;
        }
        var spawn = Set(Add("Spawn", level).AddComponent<SpawnController>(), ("_bikeController", bikeController), ("_bikeCharacterController", character),
            ("_checkpointManager", checkpoints));

        // The conveyor at x = 40 carries a force of 5 along x; the crate rests one unit above it.
        Set(Add("Conveyor", level, 40, 0, typeof(Collider), typeof(Renderer)).AddComponent<ConveyorController>(), ("_force", new Vector3(5, 0, 0)));
        // ResetableGameobject marks the crate as an object to be reset.
        Add("Crate", level, 40, 1, typeof(Rigidbody), typeof(Collider), typeof(Renderer), typeof(ResetableGameobject));
        Add("Resets", level).AddComponent<ResetableGameobjectRegister>();

        var canvas = Add("Canvas", level).transform;
        var stats = Add("Stats", canvas, typeof(BaseScreen));
        // The timer writes into the Stats screen, which is hidden next.
        Set(Add("Timer", level).AddComponent<Timer>(), ("_textField", Text("Time", stats.transform)));
        stats.SetActive(false);

        var inGame = Add("InGame", canvas, typeof(BaseScreen));
        var checkpointInformation = Set(Add("CheckpointInformation", inGame.transform).AddComponent<CheckpointInformationVisuals>(),
            ("_deltaTimeText", Text("Delta", inGame.transform)), ("_deltaTimeCanvasRectTransform", Add("DeltaCanvas", inGame.transform, typeof(RectTransform)).transform));
        // UnityEvent listeners run in the order they were added, so the checkpoint information
        // updates before the spawn controller.
        checkpoints.OnCheckpointReached.AddListener(checkpointInformation.UpdateCheckpointInformation);
        checkpoints.OnCheckpointReached.AddListener(spawn.OnCheckpointReached);

        var pauseMenu = Add("PauseMenu", canvas, typeof(BaseScreen));
        // SendMessage calls HandleEscape on every component of the controller's object.
        Button("Resume", pauseMenu.transform, () => levelController.gameObject.SendMessage("HandleEscape"));
        Button("RestartLevel", pauseMenu.transform, () => levelController.RestartLevel());
        Button("RestartCheckpoint", pauseMenu.transform, () => levelController.RestartLastCheckpoint());
        Button("Skip", pauseMenu.transform, () => levelController.SkipLevel());
        Button("Menu", pauseMenu.transform, () => LevelManager.Instance.LoadMainMenu());

        var crashed = Add("Crashed", canvas, typeof(BaseScreen));
        Button("RestartCheckpoint", crashed.transform, () => levelController.RestartLastCheckpoint());
        Button("RestartLevel", crashed.transform, () => levelController.RestartLevel());

        var gameOver = Add("GameOver", canvas, typeof(BaseScreen));
        var board = Add("Leaderboard", gameOver.transform, typeof(Animator));
        var scores = Add("Scores", board.transform, typeof(RectTransform), typeof(ScrollRect));
        var content = Add("Content", scores.transform, typeof(RectTransform)).transform;
        // Three cells hold the rank, name and time texts under Content; a highlighted row uses
        // yellow.
        var cells = Enumerable.Range(1, 3).Select(i => Set(Add("Cell" + i, content, typeof(RectTransform)).AddComponent<LeaderboardCellVisuals>(),
            ("_positionText", Text("Rank" + i, content)), ("_nameText", Text("Name" + i, content)), ("_timeText", Text("Time" + i, content)),
            ("_highlightTextColor", Color.yellow))).ToArray();
        var scrollRect = scores.GetComponent<ScrollRect>();
        // The casts hold because these objects were created with a RectTransform.
        scrollRect.content = (RectTransform)content;
        scrollRect.viewport = (RectTransform)Add("Viewport", scores.transform, typeof(RectTransform)).transform;
        var leaderboard = Set(board.AddComponent<Leaderboard>(), ("_leaderboardAnimator", board.GetComponent<Animator>()), ("_scrollRect", scrollRect), ("_cells", cells));
        Button("LeaderboardLogin", board.transform, leaderboard.LoginSocialPlatform);
        Button("ShowLeaderboard", board.transform, leaderboard.ShowLeaderboard);
        Set(gameOver.AddComponent<GameOverSequence>(), ("_timeText", Text("RunTime", gameOver.transform)), ("_leaderboard", leaderboard));
        // Replay reloads whichever level is current at the time of the click.
        Button("Replay", gameOver.transform, () => LevelManager.Instance.LoadLevel(LevelManager.Instance.CurrentLevelData.UniqueId));
        Button("Menu", gameOver.transform, () => LevelManager.Instance.LoadMainMenu());

        var skipLevel = Add("SkipLevel", canvas, typeof(SkipLevelScreen));
        // The message is set at build time, so it shows as soon as the screen is active.
        Text("SkipLevelMessage", skipLevel.transform, "The next level is locked");
        Button("Menu", skipLevel.transform, () => LevelManager.Instance.LoadMainMenu());

        var controls = Add("Controls", canvas);
        // Axis 0 carries throttle and brake, and axis 1 leaning. BikeController takes its first
        // input from axis 0.
        foreach (var (name, element, range) in new[] { ("Throttle", 0, AxisRange.Positive), ("Brake", 0, AxisRange.Negative),
                     ("LeanForward", 1, AxisRange.Positive), ("LeanBack", 1, AxisRange.Negative) }) {
            Set(Add(name, controls.transform).AddComponent<RewiredAxisButton>(), ("_elementId", element), ("_axisRange", range));
        }
        Set(Add("Restart", controls.transform).AddComponent<RewiredButton>(), ("_elementId", 5));
        Set(Add("Pause", controls.transform).AddComponent<RewiredButton>(), ("_elementId", 8));

        // Last in the scripts' order, so that every screen has started before it hides them; its Reset
        // finds the bike, spawn controller, checkpoints, timer and game over sequence.
        levelController = Set(Add("LevelController", level).AddComponent<LevelController>(),
            ("_screens", new[] { inGame, pauseMenu, crashed, gameOver, skipLevel }.Select(s => s.GetComponent<BaseScreen>()).ToArray()),
            ("_statScreen", stats.GetComponent<BaseScreen>()), ("_skipLevelScreen", skipLevel.GetComponent<SkipLevelScreen>()));
    }

    #endregion

    #region Building helpers

    /// <summary>
    /// Builds the object at the parent's origin.
    /// </summary>
    private static GameObject Add(string name, Transform parent, params Type[] components) => Add(name, parent, 0, 0, components);

    private static GameObject Add(string name, Transform parent, float x, float y, params Type[] components)
    {
        // The components are added as the object is created.
        var gameObject = new GameObject(name, components);
        // With worldPositionStays false, the position set next is relative to the parent.
        gameObject.transform.SetParent(parent, false);
        gameObject.transform.localPosition = new Vector3(x, y, 0);
        return gameObject;
    }

    /// <summary>
    /// With no text the field stays unset, and Screen hides it until it is filled.
    /// </summary>
    private static TextField Text(string name, Transform parent, string text = null)
    {
        var field = Add(name, parent).AddComponent<TextField>();
        field.text = text;
        return field;
    }

    /// <summary>
    /// The button is a child named after the action, and click NAME finds it.
    /// </summary>
    private static void Button(string name, Transform parent, UnityAction onClick) => Add(name, parent).AddComponent<Button>().onClick.AddListener(onClick);

    private static TextUpdateEffect Effect(string name, Transform parent, TextField textField)
    {
        // The effect plays its own animator on a child object.
        var effect = Add(name, parent, typeof(Animator));
        return Set(effect.AddComponent<TextUpdateEffect>(), ("_textField", textField), ("_animator", effect.GetComponent<Animator>()));
    }

    private static void StoreItem(Transform parent, BaseProductData product)
    {
        // The item takes the product's object name and its buy button is "Buy" plus that name, so
        // "click BuyCoinPack" purchases the coin pack.
        var item = Add(product.name, parent);
        var buy = Add("Buy" + product.name, item.transform).AddComponent<Button>();
        Set(item.AddComponent<StoreItemVisual>(), ("_storeProduct", product), ("_purchaseButton", buy),
            ("_useProductName", true), ("_nameField", Text(product.name + "Name", item.transform)),
            ("_useProductDescription", true), ("_descriptionField", Text(product.name + "Description", item.transform)));
    }

    private static T Product<T>(string name, string title, string description, BaseCostData cost, params (string, object)[] fields) where T : BaseProductData
    {
        // The base fields are set first. The object name used by StoreItem and Find is set
        // separately from the shown title.
        var product = Set(ScriptableObject.CreateInstance<T>(), ("_name", title), ("_description", description), ("_cost", cost));
        product.name = name;
        // Fields specific to the type are set last, so they could also overwrite a base field.
        return Set(product, fields);
    }

    private static T Cost<T>(params (string, object)[] fields) where T : BaseCostData => Set(ScriptableObject.CreateInstance<T>(), fields);

    private static AddCurrencyAction Coins(int amount) => Set(ScriptableObject.CreateInstance<AddCurrencyAction>(), ("_amount", amount));

    /// <summary>
    /// The scene name is the id, so loading "level-2" builds a level.
    /// </summary>
    private static LevelData Level(string id) => Set(ScriptableObject.CreateInstance<LevelData>(), ("_uniqueId", id), ("_sceneName", id));

    private static LevelCollection Collection(string id, bool locked, params LevelData[] levels) =>
        Set(ScriptableObject.CreateInstance<LevelCollection>(), ("_uniqueId", id), ("_locked", locked), ("_levels", levels));

    /// <summary>Sets serialized fields, as Unity's serializer does when it loads an object.</summary>
    private static T Set<T>(T target, params (string Name, object Value)[] fields)
    {
        // Every field is looked up from the runtime type, not from T.
        foreach (var (name, value) in fields) {
            var type = target.GetType();
            FieldInfo field;
            // DeclaredOnly finds one class's fields at a time. Walking the base types reaches
            // private fields declared higher up, which GetField on the derived type does not
            // return.
            while ((field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) == null) {
                // Reaching the top with no match throws ArgumentException, which the reading loop
                // does not catch.
                type = type.BaseType ?? throw new ArgumentException(target.GetType().Name + " has no field " + name);
            }
            // A value of the wrong type makes SetValue throw.
            field.SetValue(target, value);
        }
        return target;
    }

    #endregion
}
