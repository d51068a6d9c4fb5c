// The start. It does Unity's part and no more: builds the scene in code as Unity's scene loading
// would, wires the serialized fields, runs frames of 0.1 s, hands taps and keys to the scripts and
// prints the screen after each command.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Spine.Unity;
using ProgressBar;

public static class Game
{
    /// <summary>
    /// Each frame advances the engine by this fixed step, and a wait is turned into a count of
    /// these steps.
    /// </summary>
    private const float FrameTime = 0.1f;
    /// <summary>
    /// These flags let Tap and Wire reach private fields and non-public methods, the way Unity's
    /// inspector wiring and button events can.
    /// </summary>
    private const BindingFlags AnyMember = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    /// <summary>
    /// Holds every GameObject made by Make, in creation order. Tap and Find search it by name, and
    /// Build destroys everything in it before building again.
    /// </summary>
    private static readonly List<GameObject> built = new List<GameObject>();
    /// <summary>
    /// Holds the root objects made by View. Screen prints those that are active, in the order they
    /// were built.
    /// </summary>
    private static readonly List<GameObject> screens = new List<GameObject>();

    /// <summary>
    /// Builds the scene, prints it, then runs one command for each line read until input ends. A
    /// blank line only prompts again.
    /// </summary>
    public static void Main()
    {
        Build();
        Console.Write(Screen() + "> ");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length > 0)
            {
                Run(line);
            }
            Console.Write("> ");
        }
    }

    /// <summary>Runs one command and a frame (or the frames of a wait), then prints the screen.</summary>
    public static string Run(string line)
    {
        // Main passes only lines with text, so words[0] always exists.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Only the "key" command sets a key, and it reaches only the first frame that follows.
        KeyCode key = KeyCode.None;
        // Every command but "wait" runs exactly one frame.
        float seconds = FrameTime;
        switch (words[0])
        {
            case "type":
                // Each letter goes through Tap as its own button press, so AddLetter and its bonus
                // check run once per letter.
                foreach (char letter in words[1])
                {
                    Tap("Keyboard", "AddLetter", letter.ToString());
                }
                break;
            case "key":
                // The name must match a KeyCode member exactly, or Enum.Parse throws.
                key = Enum.Parse<KeyCode>(words[1]);
                break;
            case "wait":
                // Invariant culture makes "0.5" parse the same on every machine.
                seconds = float.Parse(words[1], CultureInfo.InvariantCulture);
                break;
            case "as":
                UM_GameServices.DeviceAccount = words[1];
                UM_GameServices.SignIn();
                break;
            default:
                // The first word names the object, the second the method (null if absent) and the
                // rest are arguments. A lone word finds no method and prints the "No control"
                // line.
                Tap(words[0], words.ElementAtOrDefault(1), words.Skip(2).ToArray());
                break;
        }
        // The frame count is max(1, round(seconds / 0.1)). For example, "wait 2.5" gives 25 frames
        // and "wait 0.01" rounds to 0, so it still runs 1.
        for (int frame = Math.Max(1, (int)Math.Round(seconds / FrameTime)); frame > 0; frame--)
        {
            Engine.RunFrame(FrameTime, key);
            // The key is cleared after the first frame so that one command counts as one key
            // press.
            key = KeyCode.None;
        }
        string screen = Screen();
        Console.Write(screen);
        return screen;
    }

    /// <summary>A tap on a control wired to METHOD of a component on the GameObject NAME.</summary>
    private static void Tap(string objectName, string methodName, params string[] args)
    {
        // All objects with this name are searched, each of their MonoBehaviours in order, and the
        // first component with a matching method wins.
        foreach (var component in built.Where(g => g.name == objectName).SelectMany(g => g.GetComponents<MonoBehaviour>()))
        {
            // Methods match on name and parameter count only, so among overloads with the same
            // count, whichever GetMethods returns first is called.
            var method = component.GetType().GetMethods(AnyMember).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            if (method == null)
            {
                continue;
            }
            // This is checked only after a match is found, so a hidden object that has the method
            // stops the search and reports it is off screen.
            if (!component.gameObject.activeInHierarchy)
            {
                Console.WriteLine(objectName + " is not on the screen");
                return;
            }
            // Each string is converted to its parameter's type. For example, "SettingsView
            // SetPlayersNumber 2" passes the int 2. An argument that can't be converted throws.
            var parameters = method.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture));
            // DoNotWrapExceptions lets a handler's exception surface as itself instead of as a
            // TargetInvocationException.
            method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, parameters.ToArray(), null);
            return;
        }
        // This is reached only when no component on any object with that name has such a method.
        Console.WriteLine("No control " + objectName + " " + methodName + " with " + args.Length + " argument(s)");
    }

    public static GameObject Find(string name)
    {
        // Returns the first object made with this name; First throws if there is none.
        return built.First(g => g.name == name);
    }

    /// <summary>The view shown and the overlays shown, each with its active objects and what they show.</summary>
    public static string Screen()
    {
        var screen = new StringBuilder();
        // Views are root objects, so activeInHierarchy here is simply whether the view itself is
        // on.
        foreach (var shown in screens.Where(s => s.activeInHierarchy))
        {
            screen.AppendLine("[" + shown.name + "]" + Shows(shown));
            Children(shown.transform, "  ", screen);
        }
        return screen.ToString();
    }

    private static void Children(Transform parent, string indent, StringBuilder screen)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            var child = parent.GetChild(i).gameObject;
            // Only active children are listed, and an inactive child's whole subtree is skipped
            // with it.
            if (child.activeSelf)
            {
                screen.AppendLine(indent + child.name + Shows(child));
                Children(child.transform, indent + "  ", screen);
            }
        }
    }

    private static string Shows(GameObject shown)
    {
        var parts = new List<string>();
        foreach (var text in shown.GetComponents<TextMeshProUGUI>())
        {
            // Size tags become brackets so sized text stays visible: "<size=50%>x</size>" prints
            // as "[x]". All remaining tags are then stripped and newlines become spaces.
            string plain = Regex.Replace(text.text, "<size=[^>]*>", "[").Replace("</size>", "]");
            parts.Add("\"" + Regex.Replace(plain, "<[^>]*>", "").Replace("\n", " ") + "\"");
        }
        foreach (var image in shown.GetComponents<Image>())
        {
            parts.Add("sprite " + (image.sprite == null ? "none" : image.sprite.name));
        }
        foreach (var skeleton in shown.GetComponents<SkeletonGraphic>())
        {
            parts.Add("skeleton " + (skeleton.SkeletonDataAsset == null ? "none" : skeleton.SkeletonDataAsset.name));
        }
        foreach (var bar in shown.GetComponents<ProgressBarBehaviour>())
        {
            // The bar's value is printed rounded to a whole number.
            parts.Add("bar " + bar.Value.ToString("0", CultureInfo.InvariantCulture));
        }
        foreach (var animator in shown.GetComponents<Animator>())
        {
            parts.Add("animation " + (animator.state ?? "none"));
        }
        // The marker is added if any Button on the object can't be pressed.
        if (shown.GetComponents<Button>().Any(b => !b.interactable))
        {
            parts.Add("(can't be pressed)");
        }
        // Returns an empty string when there is nothing to show, so the line is just the name.
        return parts.Count == 0 ? string.Empty : ": " + string.Join(", ", parts);
    }

    /// <summary>
    /// A null parent makes a root object. Each object is recorded in built so that Tap, Find and
    /// Build can see it.
    /// </summary>
    private static GameObject Make(string name, GameObject parent = null)
    {
        var made = new GameObject(name);
        made.transform.SetParent(parent == null ? null : parent.transform);
        built.Add(made);
        return made;
    }

    /// <summary>
    /// Makes a new GameObject carrying just this one component.
    /// </summary>
    private static T Add<T>(string name, GameObject parent = null) where T : Component, new()
    {
        return Make(name, parent).AddComponent<T>();
    }

    private static TextMeshProUGUI Text(string name, GameObject parent)
    {
        return Add<TextMeshProUGUI>(name, parent);
    }

    /// <summary>
    /// Creates a bare asset with only its name set, which is what Screen prints for sprites and
    /// skeletons.
    /// </summary>
    private static T Asset<T>(string name) where T : UnityEngine.Object, new()
    {
        return new T { name = name };
    }

    /// <summary>
    /// Sets a serialized field as the scene file would. A misspelt field name makes GetField return
    /// null and this call throw.
    /// </summary>
    private static void Wire(object component, string field, object value)
    {
        component.GetType().GetField(field, AnyMember).SetValue(component, value);
    }

    /// <summary>
    /// Makes a root object and also lists it in screens so it is printed when active.
    /// </summary>
    private static GameObject View(string name)
    {
        var view = Make(name);
        screens.Add(view);
        return view;
    }

    /// <summary>Builds a new scene, the old one destroyed first, and runs its first frame.</summary>
    public static void Build()
    {
        // The old objects are destroyed before both lists are cleared, so a rebuild starts from
        // nothing.
        built.ForEach(UnityEngine.Object.Destroy);
        built.Clear();
        screens.Clear();

        var transparency = Asset<Sprite>("transparency");
        // Makes four avatar sprites and four skeletons, indexed 0 to 3, to match the avatar
        // indices SettingsView starts with.
        var avatars = Enumerable.Range(0, 4).Select(i => Asset<Sprite>("avatar" + i)).ToArray();
        var skeletons = Enumerable.Range(0, 4).Select(i => Asset<SkeletonDataAsset>("avatar" + i + "_skeleton")).ToArray();

        var mainMenu = View("MainMenuView").AddComponent<MainMenuView>();
        mainMenu.playModeAnim = Add<Animator>("PlayModePanel", mainMenu.gameObject);

        var settings = View("SettingsView").AddComponent<SettingsView>();
        // Each avatar image is a child of its player's name text, so hiding a name slot also hides
        // its avatar on the screen.
        var playerNames = Enumerable.Range(1, 4).Select(i => Text("Player" + i, settings.gameObject)).ToArray();
        Wire(settings, "playerNameTexts", playerNames);
        Wire(settings, "playerAvatarImages", playerNames.Select((t, i) => Add<Image>("Avatar" + (i + 1), t.gameObject)).ToArray());

        var settingsMultiplayer = View("SettingsMultiplayerView");
        // This text sits under the multiplayer settings view and is wired into
        // MultiplayerController further down.
        var matches = Text("Matches", settingsMultiplayer);

        var gameView = View("GameView");
        // GameManager is a root object outside every view, so Screen never prints it.
        var gameManager = Add<GameManager>("GameManager");
        var keyboard = Add<Keyboard>("Keyboard", gameView);
        // The keyboard types into a text on its own object, so typed letters appear on the
        // Keyboard line.
        Wire(keyboard, "field", keyboard.gameObject.AddComponent<TextMeshProUGUI>());
        var skipButton = Add<Button>("SkipButton", gameView);
        var skipButtonGrey = Add<Button>("SkipButtonGrey", gameView);
        // These fields are collected first and wired to GameManager only after popup and
        // exitGamePopup exist further down.
        var fields = new Dictionary<string, object>
        {
            ["playerAvatar"] = Add<SkeletonGraphic>("PlayerAvatar", gameView),
            ["playerNameText"] = Text("PlayerName", gameView),
            ["playerPointsText"] = Text("PlayerPoints", gameView),
            ["turnNumberText"] = Text("TurnNumber", gameView),
            ["lastWordText"] = Text("LastWord", gameView),
            ["progressBar"] = Add<ProgressBarBehaviour>("TimeBar", gameView),
            ["bonusLetterPointsText"] = Text("BonusPointsLetter", gameView),
            ["bonusPointsIcon"] = Make("BonusPointsIcon", gameView),
            ["bonusLetterSecondsText"] = Text("BonusTimeLetter", gameView),
            ["bonusTimeIcon"] = Make("BonusTimeIcon", gameView),
            ["keyboard"] = keyboard,
            ["confirmButton"] = Add<Button>("ConfirmButton", gameView),
            ["skipButton"] = skipButton,
            ["skipButtonGrey"] = skipButtonGrey,
            ["skipImage"] = skipButton.gameObject.AddComponent<Image>(),
            ["skipGreyImage"] = skipButtonGrey.gameObject.AddComponent<Image>(),
            ["skipLocal"] = Asset<Sprite>("skip_local"),
            ["skipPremium"] = Asset<Sprite>("skip_premium"),
            ["opponentAvatar"] = Enumerable.Range(1, 3).Select(i => Add<Image>("Opponent" + i + "Avatar", gameView)).ToArray(),
            ["opponentPoints"] = Enumerable.Range(1, 3).Select(i => Text("Opponent" + i + "Points", gameView)).ToArray(),
            ["transparency"] = transparency,
        };

        var pause = View("PauseView").AddComponent<PauseView>();
        Wire(pause, "messege", Text("Message", pause.gameObject));
        Wire(pause, "playerName", Text("NextPlayerName", pause.gameObject));
        Wire(pause, "playerAvatar", Add<Image>("NextPlayerAvatar", pause.gameObject));

        var gameOver = View("GameOverView").AddComponent<GameOverView>();
        Wire(gameOver, "resultsText", Text("Results", gameOver.gameObject));
        Wire(gameOver, "looserText", Text("TimeOver", gameOver.gameObject));

        var wordList = View("WordListView").AddComponent<WordListView>();
        Wire(wordList, "wordsText", Text("Words", wordList.gameObject));

        var starsShop = View("StarsShopView");

        var popup = View("Popup").AddComponent<Popup>();
        Wire(popup, "playerNameText", Text("PopupPlayerName", popup.gameObject));
        Wire(popup, "pointsText", Text("PopupPoints", popup.gameObject));
        Wire(popup, "totalPointsText", Text("PopupTotalPoints", popup.gameObject));
        Wire(popup, "playerAvatar", Add<SkeletonGraphic>("PopupAvatar", popup.gameObject));
        // The popup is made after the dictionary, so it is added here.
        fields["popup"] = popup;

        var error = View("ErrorMessageView").AddComponent<ErrorMessageView>();
        Wire(error, "titleText", Text("ErrorTitle", error.gameObject));
        Wire(error, "messageText", Text("ErrorMessage", error.gameObject));

        var loading = View("LoadingView").AddComponent<LoadingView>();
        Wire(loading, "loadingText", Text("LoadingText", loading.gameObject));

        fields["exitGamePopup"] = View("ExitGameView").AddComponent<ExitGameView>();
        // Every collected field is wired into GameManager by name in one pass.
        foreach (var field in fields)
        {
            Wire(gameManager, field.Key, field.Value);
        }

        // The controller objects are roots with no visible parts, so they never appear on the
        // screen.
        Add<NewGameButton>("NewGameButton");
        Add<NewTutorialButton>("NewTutorialButton");
        Add<AppManager>("AppManager");
        Add<AchievementsController>("AchievementsController");
        Add<GameAnalytics>("GameAnalytics");
        Add<AdsManager>("AdsManager");
        Wire(Add<MultiplayerController>("MultiplayerController"), "matchesText", matches);

        var avatarPanel = Add<AvatarPanel>("AvatarPanel");
        Wire(avatarPanel, "avatars", avatars);
        Wire(avatarPanel, "computerAvatar", Asset<Sprite>("parrot"));
        Wire(avatarPanel, "avatarSkeletons", skeletons);
        // This field is public, so it is set directly rather than through Wire.
        avatarPanel.computerSkeletonData = Asset<SkeletonDataAsset>("parrot_skeleton");

        var audio = Add<AudioManager>("AudioManager");
        Wire(audio, "audioSource", audio.gameObject.AddComponent<AudioSource>());
        // Every public AudioClip field on AudioManager gets a clip named after the field itself.
        foreach (var clip in typeof(AudioManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
        {
            clip.SetValue(audio, Asset<AudioClip>(clip.Name));
        }

        var viewList = Add<ViewList>("ViewList");
        // These are the views handed to ViewList. LoadingView, ErrorMessageView, Popup and
        // ExitGameView are not in this list and show or hide themselves.
        Wire(viewList, "views", new[] { mainMenu.gameObject, settings.gameObject, settingsMultiplayer, gameView, pause.gameObject, gameOver.gameObject, wordList.gameObject, starsShop });
        // Runs one frame with no key before Main prints the first screen.
        Engine.RunFrame(FrameTime);
    }
}
