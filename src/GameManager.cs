/*
 * Runs a word-chain game in which each word must begin with the last letter of the previous word,
 * appear in a word list loaded from a text resource, and not have been used earlier in the match.
 * StartGame or StartMultiplayerGame sets up the players, the used-word list and an opening word,
 * then shows the pause view. NewRound is subscribed to ApplicationEvents.OnRoundStart; it builds
 * the turn's UI and starts the countdown that Update drains each frame. SubmitWord, SkipWord and
 * the computer's coroutine each append to usedWords, set lastWord and call CalculatePoints, which
 * appends the Turn that ShowPopup later reads. In online mode the state is handed to
 * MultiplayerGameData and the turn is ended through MultiplayerController, rather than
 * currentPlayerIndex being advanced locally.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Spine.Unity;
using UnityEngine.UI;
using TMPro;
using ProgressBar;


/// <summary>
/// Scene singleton reached through Instance. It holds the per-match state (players, turn counter,
/// current player, last word and letter, bonus letters) that nearly every method reads or changes,
/// so the setup order Start, then StartGame or StartMultiplayerGame, then NewRound must hold.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Singleplayer pairs a human with a computer player, Multiplayer creates several human players
    /// from SettingsView, and Online takes players from MultiplayerGameData and ends turns through
    /// MultiplayerController. The mode also picks the skip source and the branch taken in
    /// ShowPopup.
    /// </summary>
    public enum GameMode
    {
        Singleplayer,
        Multiplayer,
        Online,
    }

    #region references
    /// <summary>
    /// Spine avatar of the player whose turn it is. SetPlayerAvatar swaps its skeleton data each
    /// round, and ShowPopup passes that data to the popup.
    /// </summary>
    [SerializeField]
    private SkeletonGraphic playerAvatar;
    [SerializeField]
    private TextMeshProUGUI playerNameText;
    [SerializeField]
    private TextMeshProUGUI playerPointsText;
    /// <summary>
    /// Shows the previous word with its final letter enlarged, filled from LAST_WORD by
    /// SetLastWordText.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI lastWordText;
    [SerializeField]
    private TextMeshProUGUI turnNumberText;
    /// <summary>
    /// Text fields for the two bonus letters drawn by SetBonusLetters.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI bonusLetterPointsText;
    [SerializeField]
    private TextMeshProUGUI bonusLetterSecondsText;
    /// <summary>
    /// Shows the current player's remaining time as 0 to 100 percent of
    /// GameSettings.PlayerBaseTime.
    /// </summary>
    [SerializeField]
    private ProgressBarBehaviour progressBar;
    [SerializeField]
    private Keyboard keyboard;
    [SerializeField]
    private Popup popup;
    [SerializeField]
    private Button confirmButton;
    [SerializeField]
    private ExitGameView exitGamePopup;
    /// <summary>
    /// Shown by CheckBonus while the typed text contains the points bonus letter; bonusTimeIcon
    /// does the same for the time letter.
    /// </summary>
    [SerializeField]
    private GameObject bonusPointsIcon;
    [SerializeField]
    private GameObject bonusTimeIcon;

    /// <summary>
    /// The grey button stays visible while skipping is unavailable. ShowSkipButtonRoutine swaps it
    /// for the active skipButton.
    /// </summary>
    [Header("Skips")]
    [SerializeField]
    private Button skipButton;
    [SerializeField]
    private Button skipButtonGrey;
    [SerializeField]
    private Image skipImage;
    [SerializeField]
    private Image skipGreyImage;
    /// <summary>
    /// skipLocal is used when skips are counted per player in local games, and skipPremium when the
    /// persisted online skip count is used.
    /// </summary>
    [SerializeField]
    private Sprite skipLocal;
    [SerializeField]
    private Sprite skipPremium;
    #endregion

    #region gets
    /// <summary>
    /// Online skip count stored in PlayerPrefs under SKIPS_PREF, so it persists beyond a single
    /// match; a missing key reads as 0. Local modes use Player.Skips instead.
    /// </summary>
    public int skipsNumber {
        get
        {
            return PlayerPrefs.GetInt(SKIPS_PREF, 0);
        }
        set
        {
            PlayerPrefs.SetInt(SKIPS_PREF, value);
        }
    }

    /// <summary>
    /// Parallel to opponentAvatar: slot j shows the j-th other player, filled by SetOpponentsData.
    /// </summary>
    [SerializeField]
    public TextMeshProUGUI[] opponentPoints;
    public bool isFirstGame = true;

    /// <summary>
    /// Finds the scene's GameManager on first access and caches it in s_Instance. If none was
    /// found, the cache stays null and the next access searches again.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = Object.FindObjectOfType<GameManager>();
            }

            return s_Instance;
        }
    }

    /// <summary>
    /// Set true when a local turn or this device's online turn is shown, and false when an online
    /// turn is handed off or the match cannot be played.
    /// </summary>
    public bool isTurnGoing = false;

    public GameMode CurrentGameMode
    {
        get
        {
            return m_gameMode;
        }
        set
        {
            m_gameMode = value;
        }
    }
    #endregion

    #region local parameters
    [Header("Opponents")]
    public Sprite transparency;
    [SerializeField]
    private Image[] opponentAvatar;

    /// <summary>
    /// Turn order. currentPlayerIndex indexes into it, and NextPlayer wraps around its length.
    /// </summary>
    public Player[] players;
    /// <summary>
    /// Static, so it is shared by every GameManager instance. Update only drains time while it is
    /// true.
    /// </summary>
    private static bool countdownActive = false;
    /// <summary>
    /// Trimmed lines of the word resource. GetFirstIndexOfLetter and GetLastIndexOfLetter treat the
    /// words sharing a first letter as one contiguous range, so the list must be grouped by first
    /// letter.
    /// </summary>
    private string[] wordsArray;
    private string lastWord;
    /// <summary>
    /// Final character of lastWord, set by SetLastLetter; the next word must start with it.
    /// </summary>
    private char lastLetter;
    private int currentPlayerIndex;
    private int currentTurn;
    /// <summary>
    /// Together with bonusLetterTime, these are two letters drawn each round, distinct from each
    /// other and from lastLetter.
    /// </summary>
    private char bonusLetterPoints;
    private char bonusLetterTime;
    /// <summary>
    /// Time.time when a human turn begins. SubmitWord divides the elapsed time by the word's
    /// length.
    /// </summary>
    private float startInputTime;
    private List<string> usedWords = new List<string>();
    /// <summary>
    /// Fixed alphabet filled in Start. tempLettersList is a per-round copy that GetRandomLetter
    /// draws from without replacement.
    /// </summary>
    private readonly List<char> lettersList = new List<char>();
    private List<char> tempLettersList = new List<char>();
    /// <summary>
    /// One Turn per scored word or skip. ShowPopup and SubstractParameters read the last entry.
    /// </summary>
    private List<Turn> turnHistory = new List<Turn>();

    private static GameManager s_Instance = null;
    /// <summary>
    /// Seconds the loading overlay stays up after a time-out or a computer move.
    /// </summary>
    private float loadingTime = 2f;
    private GameMode m_gameMode = GameMode.Singleplayer;

    private readonly string TIME_OVER_LOADING = "Time Over";
    public readonly string WORD_DONT_EXIST_TITLE = "WRONG WORD";
    /// <summary>
    /// These format strings use TextMeshPro rich-text tags, and {0} receives the word or letter
    /// through string.Format.
    /// </summary>
    public readonly string WORD_DONT_EXIST = "Sorry, word\n<size=+16><font=\"Coiny-Regular SDF\" material=\"Coiny-Regular SDF Material\">\"{0}\"</size></font>\nis not allowed for word games!";
    private readonly string WORD_WRONG_START_LETTER = "The word must begin with a letter \n<size=+18><font=\"Coiny-Regular SDF\" material=\"Coiny-Regular SDF Material\">\"{0}\"</size></font>";
    private readonly string WORD_ALREADY_USED = "Word\n<size=+18><font=\"Coiny-Regular SDF\" material=\"Coiny-Regular SDF Material\">\"{0}\"</size></font>\nwas already used!";
    private readonly string NOT_YOUR_TURN_TITLE = "Not your turn";
    /// <summary>
    /// {0} is the pending opponent's display name, {1} the stored turn number and {2} the
    /// participants' status text.
    /// </summary>
    private readonly string NOT_YOUR_TURN = "It is <size=+18><font=\"Coiny-Regular SDF\" material=\"Coiny-Regular SDF Material\">\"{0}\"</size></font> turn now, please wait.\n Match status:\nTurn: {1}\n Participants: {2}";
    private readonly string MATCH_EXPIRED_TITLE = "Match expired";
    private readonly string MATCH_EXPIRED = "This match has expired! Create a new game and start over.";
    private readonly string BUY_SKIP_TITLE = "No skips";
    private readonly string BUY_SKIP_ONLINE = "Visit shop and buy more skips";
    private readonly string BUY_SKIP_LOCAL = "You have only one skip per game. Use it wisely.";
    /// <summary>
    /// {0} is the last word without its final letter, and {1} is that letter drawn 30 units larger.
    /// </summary>
    private readonly string LAST_WORD = "{0}<size=+30>{1}</size>";
    private readonly string POINTS = "Points: {0}";
    private readonly string COMPUTER_TURN_WAIT = "Please wait\n\nThe wise parrot thinks his move..";
    private readonly string PAUSE_INFO = "Give the device to:";
    private readonly string PAUSE_YOUR_TURN = "It is your turn now!";
    private readonly string PAUSE_ONLINE_WAIT_INFO = "Wait for next player:";
    private readonly string SKIPS_PREF = "skips";
    #endregion

    /// <summary>
    /// Loads the word list and alphabet before subscribing, so NewRound cannot run against empty
    /// lists. OnDestroy removes the same handler, so a destroyed manager is no longer called.
    /// </summary>
    void Start()
    {
        LoadWordsArray();
        LoadBonusLetterList();
        ApplicationEvents.OnRoundStart += NewRound;
    }

    private void OnDestroy()
    {
        ApplicationEvents.OnRoundStart -= NewRound;
    }

    /// <summary>
    /// While the countdown runs, drains the current player's TimeLeft each frame and handles a
    /// time-out. EnableCountdown(false) keeps the time-out branch from running again on the next
    /// frame.
    /// </summary>
    void Update()
    {
        if (countdownActive)
        {
            // The compound assignment both stores the reduced time and passes it to the bar. For
            // example, 12.0 s left and a 0.016 s frame leaves 11.984 s, shown as 11.984 /
            // PlayerBaseTime * 100 percent.
            UpdateProgressBar(players[currentPlayerIndex].TimeLeft -= Time.deltaTime);

            if (players[currentPlayerIndex].TimeLeft <= 0)
            {
                EnableCountdown(false);
                // Cancels pending coroutines such as the computer's move, the skip-button delay or
                // the result popup, so none of them acts after the time-out.
                StopAllCoroutines();
                GameAnalytics.Instance.ReportDailyGameCount();

                // Online, the first time-out stores the match state with the current player as
                // loser and sets gameOver, so a later time-out skips this branch.
                if (CurrentGameMode == GameMode.Online && !MultiplayerGameData.Instance.gameOver)
                {
                    GameAnalytics.Instance.ReportMultiplayerGameOver();
                    MultiplayerGameData.Instance.SetData(players, usedWords, turnHistory, lastWord, currentTurn);
                    MultiplayerGameData.Instance.looserPlayerIndex = currentPlayerIndex;
                    MultiplayerGameData.Instance.gameOver = true;
                    // When it is not this device's turn, the view switches back to the multiplayer
                    // settings.
                    if(!MultiplayerController.Instance.myTurn)
                    {
                        EnableCountdown(false);
                        StopAllCoroutines();
                        ApplicationEvents.OnViewChange(ViewList.ViewType.SettingsMultiplayerView);
                    }
                }
                else if (CurrentGameMode == GameMode.Singleplayer || CurrentGameMode == GameMode.Multiplayer)
                {
                    if(!MultiplayerGameData.Instance.gameOver)
                        GameAnalytics.Instance.ReportSingleplayerGameOver();
                }

               // Started by name, like the other coroutines here, so StopAllCoroutines or
               // StopCoroutine with the same string can cancel it.
               StartCoroutine("GameOverLoadingRoutine");
            }

            // Escape only opens the exit popup while a countdown is running.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                exitGamePopup.ShowExitGameView();
            }
        }
    }

    /// <summary>
    /// Starts a turn for the current player. SetLastLetter must run before SetLastWordText and
    /// SetBonusLetters, because both read lastLetter. The skip button is hidden first and then
    /// re-enabled after a delay.
    /// </summary>
    void NewRound()
    {       
        // Incremented before SetPlayerTitle draws it, so the first round after StartGame sets 0
        // shows turn 1.
        currentTurn++;
        HideSkipButton();
        ShowSkipButton();
        SetPlayerTitle();
        SetPlayerAvatar();
        SetOpponentsData();
        SetLastLetter();
        SetLastWordText();
        SetBonusLetters();
        EnableCountdown(true);
        // Clearing before CheckBonus means the check sees empty text, which hides both bonus icons
        // for the new turn.
        keyboard.ClearField();
        CheckBonus();
        confirmButton.interactable = true;
        skipButton.interactable = true;

        // Only local matches reach this branch. A computer player moves automatically, while a
        // human turn starts the input timer used for AvarageLetterTime.
        if (CurrentGameMode != GameMode.Online)
        {
            if (players[currentPlayerIndex].Type == Player.PlayerType.Computer)
            {
            ComputerTurn();
            }
            else
            {
                startInputTime = Time.time;
            }
        }
    }

    /// <summary>
    /// Adds two persisted online skips; it can also be run from the inspector context menu.
    /// </summary>
    [ContextMenu("Add skip")]
    public void AddSkips()
    {
        skipsNumber += 2;
    }

    /// <summary>
    /// Only flags the turn as running and switches to the game view; no players or words are set up
    /// here.
    /// </summary>
    public void StartTutorial()
    {
        isTurnGoing = true;
        ApplicationEvents.OnViewChange(ViewList.ViewType.GameView);
    }

    /// <summary>
    /// Sets up a local match: it resets the turn counter, rebuilds the players (which also resets
    /// currentPlayerIndex to 0), clears words and history, and picks an opening word of at most
    /// four characters. It ends on the pause view, and the round itself starts when OnRoundStart is
    /// raised.
    /// </summary>
    public void StartGame()
    {
        isTurnGoing = true;
        ApplicationEvents.OnViewChange(ViewList.ViewType.GameView);
        currentTurn = 0;
        CreatePlayers();
        usedWords.Clear();
        turnHistory.Clear();
        lastWord = GetRandomWord();

        // Singleplayer always starts with the human at index 0, so the message addresses that
        // player directly; other modes ask to pass the device.
        if (CurrentGameMode == GameMode.Singleplayer)
        {
            PauseView.messegeText = PAUSE_YOUR_TURN;
        }
        else
        {
            PauseView.messegeText = PAUSE_INFO;
        }

        PauseView.playerNameText = Instance.GetCurrentPlayerName();
        PauseView.playerAvatarIndex = players[currentPlayerIndex].AvatarIndex;

        PauseGame();
    }

    /// <summary>
    /// Resumes an online match from MultiplayerGameData. An expired match shows an error, a
    /// completed one goes to the game-over view with the stored players and words, and a match
    /// where it is not this device's turn shows who is pending. Only after those checks is the
    /// state loaded and the pause view shown.
    /// </summary>
    public void StartMultiplayerGame(UM_TBM_Match match)
    {
        CurrentGameMode = GameMode.Online;
        isTurnGoing = false;

        if (match.Status == UM_TBM_MatchStatus.EXPIRED)
        {
            ApplicationEvents.OnShowErrorMessage(MATCH_EXPIRED_TITLE, MATCH_EXPIRED, ViewList.ViewType.SettingsMultiplayerView);
            AudioManager.Instance.PlayOnce(AudioManager.Instance.UI_Error);
            return;
        }

        if (match.Status == UM_TBM_MatchStatus.COMPLETED)
        {
            players = MultiplayerGameData.Instance.players;
            usedWords = MultiplayerGameData.Instance.usedWords;
            ApplicationEvents.OnViewChange(ViewList.ViewType.GameOverView);
            return;
        }

        if (!MultiplayerController.Instance.myTurn)
        {
            ApplicationEvents.OnShowErrorMessage(NOT_YOUR_TURN_TITLE, string.Format(NOT_YOUR_TURN, Utils.GetPendingOpponent(MultiplayerController.Instance.match).DisplayName,
                MultiplayerGameData.Instance.currentTurn, Utils.GetParticipantsStatus(match)), ViewList.ViewType.SettingsMultiplayerView);
                AudioManager.Instance.PlayOnce(AudioManager.Instance.UI_Error);
            return;
        }

        isTurnGoing = true;
        ApplicationEvents.OnViewChange(ViewList.ViewType.GameView);
        // Maps the participant id of whoever's turn it is to a slot in the stored players array.
        currentPlayerIndex = MultiplayerGameData.Instance.GetPlayerIndex(match.CurrentParticipant.Id);
        Debug.Log("current player index in player[]: " + currentPlayerIndex + ", his id: " + match.CurrentParticipant.Id);
        players = MultiplayerGameData.Instance.players;
        Debug.Log("player 0 name: " + players[0].Name + ", his id: " + players[0].MultiplayerParticipantId);
        usedWords = MultiplayerGameData.Instance.usedWords;
        turnHistory = MultiplayerGameData.Instance.turnHistory;
        currentTurn = MultiplayerGameData.Instance.currentTurn;

        // An empty stored last word means no word has been played yet, so an opening word is drawn
        // as in StartGame. Otherwise the stored word is trimmed before SetLastLetter takes its
        // final character.
        if(string.IsNullOrEmpty(MultiplayerGameData.Instance.lastWord))
        {
                lastWord = GetRandomWord();
        }
        else
        {
            lastWord = MultiplayerGameData.Instance.lastWord.Trim();
        }

        PauseView.messegeText = PAUSE_YOUR_TURN;

        PauseView.playerNameText = Instance.GetCurrentPlayerName();
        PauseView.playerAvatarIndex = players[currentPlayerIndex].AvatarIndex;

        PauseGame();
    }

    public Player[] Players
    {
        get
        {
            return players;
        }
    }

    /// <summary>
    /// Index of the player seated before the current one, wrapping to the end: with 3 players and
    /// the current index 0, it returns 2.
    /// </summary>
    public int GetLastPlayerIndex()
    {
        int lastIndex = currentPlayerIndex - 1;

        if (lastIndex < 0)
        {
            lastIndex = players.Length - 1;
        }

        return lastIndex;
    }

    /// <summary>
    /// Checks the typed text against both bonus letters and shows or hides each icon. The bonus
    /// sound plays only when an icon goes from hidden to shown, so repeated calls while typing stay
    /// silent.
    /// </summary>
    public void CheckBonus()
    {
        if (ContainsLetter(keyboard.GetText(), bonusLetterPoints))
        {
            if(!bonusPointsIcon.activeSelf)
                AudioManager.Instance.PlayOnce(AudioManager.Instance.UI_Bonus);

            bonusPointsIcon.SetActive(true);
        }
        else
        {
          bonusPointsIcon.SetActive(false);
        }

        if (ContainsLetter(keyboard.GetText(), bonusLetterTime))
        {
            if (!bonusTimeIcon.activeSelf)
                AudioManager.Instance.PlayOnce(AudioManager.Instance.UI_Bonus);

                bonusTimeIcon.SetActive(true);
        }
        else
        {
            bonusTimeIcon.SetActive(false);
        }
    }

    /// <summary>
    /// Replaces the player's move with a random word starting with lastLetter. CalculatePoints
    /// receives an empty string, so it adds 0 points and 0 time but still appends the Turn that
    /// ShowPopup reads.
    /// </summary>
    public void SkipWord()
    {
        EnableCountdown(false);
        confirmButton.interactable = false;
        skipButton.interactable = false;

        string randomWord;
        var tryCount = 0;
        // Draws up to eleven words looking for one not yet used; after the eleventh draw that word
        // is kept as it is.
        do
        {
            randomWord = GetWordOnLetter(lastLetter);
            tryCount++;
            if (tryCount > 10)
            {
                Debug.Log("cant find unused random word");
                break;
            }
        } while (CheckWordUsed(randomWord));

        usedWords.Add(randomWord);
        lastWord = randomWord;

        CalculatePoints(string.Empty);

        // Online skips come from the persisted PlayerPrefs count, and local skips from the current
        // player's Skips.
        if (CurrentGameMode == GameMode.Online)
        {
            skipsNumber -= 1;
            Debug.Log("Pref Skips left: " + skipsNumber);
        }
        else
        {
            players[currentPlayerIndex].Skips -= 1;
            Debug.Log("Skips left: " + players[currentPlayerIndex].Skips);
        }

        // Online, the pause view is prepared for the next participant and the state is stored
        // before EndTurn hands the match over.
        if (CurrentGameMode == GameMode.Online)
        {
            PauseView.messegeText = PAUSE_ONLINE_WAIT_INFO;
            PauseView.playerNameText = Utils.GetNextOpponent(MultiplayerController.Instance.match).DisplayName;
            PauseView.playerAvatarIndex = GetNextOnlinePlayerAvatarIndex();
            isTurnGoing = false;
            MultiplayerGameData.Instance.SetData(players, usedWords, turnHistory, lastWord, currentTurn);
            MultiplayerController.Instance.EndTurn();
        }

        AudioManager.Instance.PlayOnce(AudioManager.Instance.UI_Correct);
        // ShowPopup reads the Turn that CalculatePoints just added, so it must start after that
        // call.
        StartCoroutine("ShowPopup");
    }

    /// <summary>
    /// Validates the typed word in order: non-empty and starting with lastLetter, then present in
    /// wordsArray, then absent from usedWords. Each failure plays the error sound and shows a
    /// message that returns to the game view, and the countdown is not stopped.
    /// </summary>
    public void SubmitWord()
    {
        // Lowercased and trimmed because CheckWordExist, CheckWordUsed and the lastLetter test all
        // compare exactly, case included.
        var newWord = keyboard.GetText().ToLower().Trim();

        if (!string.IsNullOrEmpty(newWord) && newWord[0] == lastLetter)
        {
            bool wordExist = CheckWordExist(newWord);
            bool wordUsed = CheckWordUsed(newWord);

            if (wordExist && !wordUsed)
            {
                EnableCountdown(false);
                // Average seconds per letter for this word: 6 s spent on a 3-letter word gives
                // 2.0. ComputerTurnRoutine multiplies a word's length by the value loaded through
                // players[0].LoadAvarageLetterTime.
                players[currentPlayerIndex].AvarageLetterTime = (Time.time - startInputTime) / newWord.Length;
                confirmButton.interactable = false;
                skipButton.interactable = false;

                usedWords.Add(newWord);
                lastWord = newWord;

                CalculatePoints(newWord);
                AchievementsController.Instance.UnlockPalindrome(newWord);
                AchievementsController.Instance.UnlockTautonym(newWord);
                AchievementsController.Instance.UnlockLongWord(newWord);
                // The leaderboard score and the three collector achievements all receive the
                // word's length.
                AchievementsController.Instance.SubmitLeaderboardScore(newWord.Length);
                AchievementsController.Instance.IncrementAchievement("achievement_collector_bronze", newWord.Length);
                AchievementsController.Instance.IncrementAchievement("achievement_collector_silver", newWord.Length);
                AchievementsController.Instance.IncrementAchievement("achievement_collector_gold", newWord.Length);

                // The semordnilap achievement needs the reversed word to be a different dictionary
                // word, so a word that reads the same backwards does not count.
                var reverseWord = AchievementsController.Instance.GetReverseWord(newWord);
                if (CheckWordExist(reverseWord) && !newWord.Equals(reverseWord, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    AchievementsController.Instance.UnlockSemordnilap();
                }

                if (CurrentGameMode == GameMode.Online)
                {
                    PauseView.messegeText = PAUSE_ONLINE_WAIT_INFO;
                    PauseView.playerNameText = Utils.GetNextOpponent(MultiplayerController.Instance.match).DisplayName;
                    PauseView.playerAvatarIndex = GetNextOnlinePlayerAvatarIndex();
                    isTurnGoing = false;
                    MultiplayerGameData.Instance.SetData(players, usedWords, turnHistory, lastWord, currentTurn);
                    MultiplayerController.Instance.EndTurn();
                }

                AudioManager.Instance.PlayOnce(AudioManager.Instance.UI_Correct);
                StartCoroutine("ShowPopup");
            }
            else if (!wordExist)
            {
                AudioManager.Instance.PlayOnce(AudioManager.Instance.UI_Error);
                ApplicationEvents.OnShowErrorMessage(WORD_DONT_EXIST_TITLE, string.Format(WORD_DONT_EXIST, newWord.ToUpper()), ViewList.ViewType.GameView);
            }
            else if (wordUsed)
            {
                // Reached only when the word exists but was already played; the dialog still uses
                // WORD_DONT_EXIST_TITLE as its title.
                AudioManager.Instance.PlayOnce(AudioManager.Instance.UI_Error);
                ApplicationEvents.OnShowErrorMessage(WORD_DONT_EXIST_TITLE, string.Format(WORD_ALREADY_USED, newWord.ToUpper()), ViewList.ViewType.GameView);
            }
        }
        else
        {
            AudioManager.Instance.PlayOnce(AudioManager.Instance.UI_Error);
            ApplicationEvents.OnShowErrorMessage(WORD_DONT_EXIST_TITLE, string.Format(WORD_WRONG_START_LETTER, lastLetter.ToString().ToUpper()), ViewList.ViewType.GameView);
        }
    }

    /// <summary>
    /// Returns the field itself, so callers see later additions to the list.
    /// </summary>
    public List<string> GetUsedWordList()
    {
        return usedWords;
    }

    /// <summary>
    /// The next index wraps to 0 past the end of MultiplayerGameData's players. When that lands
    /// back on the current player, as with a single player, -10 is returned in place of an avatar
    /// index.
    /// </summary>
    public int GetNextOnlinePlayerAvatarIndex()
    {
        int nextIndex = currentPlayerIndex + 1;

        if(nextIndex > MultiplayerGameData.Instance.players.Length - 1)
        {
            nextIndex = 0;
        }

        if (currentPlayerIndex == nextIndex)
        {
            return -10;
        }

        return players[nextIndex].AvatarIndex;
    }

    public string GetCurrentPlayerName()
    {
        return players[currentPlayerIndex].Name;
    }

    /// <summary>
    /// Turning the countdown on also sets the bar from the current player's remaining time at once,
    /// since Update only refreshes it on the following frames.
    /// </summary>
    public void EnableCountdown(bool enabled)
    {
        countdownActive = enabled;
        Debug.Log("countdown active " + countdownActive);

        if (enabled)
        {
           progressBar.SetInitValue(GetPercentOfTimeLeft(players[currentPlayerIndex].TimeLeft));
        }           
    }
    
    /// <summary>
    /// Chooses the sprite by skip source and restarts the delayed-show coroutine only if skips
    /// remain; with none left, the grey button from HideSkipButton stays visible. Stopping before
    /// starting keeps at most one pending timer when rounds change quickly.
    /// </summary>
    private void ShowSkipButton()
    {
        if (CurrentGameMode == GameMode.Online)
        {
            if (skipsNumber > 0)
            {
                skipImage.sprite = skipPremium;
                skipGreyImage.sprite = skipPremium;
                StopCoroutine("ShowSkipButtonRoutine");
                StartCoroutine("ShowSkipButtonRoutine");
            }       
        }
        else if(CurrentGameMode == GameMode.Singleplayer)
        {
            if (players[currentPlayerIndex].Skips > 0)
            {
                 skipImage.sprite = skipLocal;
                 skipGreyImage.sprite = skipLocal;
                StopCoroutine("ShowSkipButtonRoutine");
                StartCoroutine("ShowSkipButtonRoutine");
            }
        }
        else
        {
            if (players[currentPlayerIndex].Skips > 0)
            {
                skipImage.sprite = skipLocal;
                skipGreyImage.sprite = skipLocal;
                StopCoroutine("ShowSkipButtonRoutine");
                StartCoroutine("ShowSkipButtonRoutine");
            }
        }
    }

    private void HideSkipButton()
    {
        skipButton.gameObject.SetActive(false);
        skipButtonGrey.gameObject.SetActive(true);
    }

    /// <summary>
    /// Makes the skip button active 5 seconds into the turn.
    /// </summary>
    private IEnumerator ShowSkipButtonRoutine()
    {
        yield return new WaitForSeconds(5f);
        skipButton.gameObject.SetActive(true);
        skipButtonGrey.gameObject.SetActive(false);
        AudioManager.Instance.PlayOnce(AudioManager.Instance.UI_Pop);
    }

    /// <summary>
    /// Handles taps on the grey button. With no skips left it explains how to get more; otherwise
    /// only the error sound plays, because the 5-second delay has not passed yet.
    /// </summary>
    public void OnInactiveSkipClicked()
    {
        if (CurrentGameMode == GameMode.Online)
        {
            if (skipsNumber <= 0)
            {
                AudioManager.Instance.PlayClick();
                ApplicationEvents.OnShowErrorMessage(BUY_SKIP_TITLE, BUY_SKIP_ONLINE, ViewList.ViewType.GameView);
            }
            else
            {
                AudioManager.Instance.PlayOnce(AudioManager.Instance.UI_Error);
            }
        }
        else
        {
            if (players[currentPlayerIndex].Skips <= 0)
            {
                AudioManager.Instance.PlayClick();
                ApplicationEvents.OnShowErrorMessage(BUY_SKIP_TITLE, BUY_SKIP_LOCAL, ViewList.ViewType.GameView);
            }
            else
            {
                AudioManager.Instance.PlayOnce(AudioManager.Instance.UI_Error);
            }
        }
    }

    /// <summary>
    /// Closes the points popup, plays the game-over sound, shows the loading overlay for
    /// loadingTime seconds, then raises OnTimeOver with the index of the player whose time ran out.
    /// Each step waits at least one frame or loadingTime before the next one.
    /// </summary>
    private IEnumerator GameOverLoadingRoutine()
    {
        yield return new WaitForEndOfFrame();
        ApplicationEvents.OnHidePointsPopup();

        AudioManager.Instance.PlayOnce(AudioManager.Instance.UI_GameOver);

        yield return new WaitForEndOfFrame();
        ApplicationEvents.OnLoadingStart(TIME_OVER_LOADING);
        yield return new WaitForSeconds(loadingTime);
        ApplicationEvents.OnLoadingEnd();
        ApplicationEvents.OnTimeOver(currentPlayerIndex);
        SaveAvarageInputTime();
    }

    /// <summary>
    /// Only singleplayer saves, and only the human at index 0, whose average ComputerTurnRoutine
    /// later loads.
    /// </summary>
    void SaveAvarageInputTime()
    {
        if (CurrentGameMode == GameMode.Singleplayer)
        {
            players[0].SaveAvarageLetterTime();
        }
    }

    /// <summary>
    /// Waits for the duration returned by popup.ShowPopup, then continues. Local modes advance to
    /// the next player and set the pause view for them. Multiplayer and Online then show the pause
    /// view, and Online also shows an interstitial ad. Singleplayer starts the next round at once,
    /// with no device handover.
    /// </summary>
    private IEnumerator ShowPopup()
    {
        // Shows the name and total of the player who just moved, since currentPlayerIndex has not
        // advanced yet.
        yield return new WaitForSeconds(popup.ShowPopup(Instance.GetCurrentPlayerName(), turnHistory[turnHistory.Count-1].points,  players[currentPlayerIndex].Points, playerAvatar.SkeletonDataAsset));
        
        if (CurrentGameMode != GameMode.Online)
        {
            NextPlayer();
            PauseView.messegeText = PAUSE_INFO;
            PauseView.playerNameText = Instance.GetCurrentPlayerName();
            PauseView.playerAvatarIndex = players[currentPlayerIndex].AvatarIndex; 
        }
        if (CurrentGameMode == GameMode.Multiplayer)
        {
            PauseGame();
        }
        else if (CurrentGameMode == GameMode.Online)
        {
            PauseGame();
            AdsManager.Instance.IntersitialShow();
        }
        else //singleplayer
        {
            NewRound();
        }
    }

    /// <summary>
    /// Started by name so StopAllCoroutines in Update can cancel it on a time-out.
    /// </summary>
    private void ComputerTurn()
    {
        StartCoroutine("ComputerTurnRoutine");
    }

    /// <summary>
    /// Plays the computer's move behind a loading overlay. It draws an unused word the same way
    /// SkipWord does, and charges the computer's clock the word's length times the human's saved
    /// seconds per letter; for example, a 5-letter word at 1.5 s per letter costs 7.5 s. It then
    /// scores the word and hands the turn back to the human through the pause view.
    /// </summary>
    private IEnumerator ComputerTurnRoutine()
    {
        ApplicationEvents.OnLoadingStart(COMPUTER_TURN_WAIT);
        string newWord;
        var tryCount = 0;
        do
        {
            newWord = GetWordOnLetter(lastLetter);
            tryCount++;
            if(tryCount > 10)
            {
                Debug.Log("cant find unused random word");
                break;
            }
        } while (CheckWordUsed(newWord));

        // The countdown is still on here, so if this drops TimeLeft to zero or below, Update ends
        // the game as a time-out on a following frame and stops this coroutine. A time-bonus
        // letter in the word is credited only afterwards by CalculatePoints.
        SubstractTime(newWord.Length * players[0].LoadAvarageLetterTime(), currentPlayerIndex); //from user save data
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        usedWords.Add(newWord);
        lastWord = newWord;

        CalculatePoints(newWord);
        // Stopped only after scoring, so the clock kept running through the frame waits above.
        EnableCountdown(false);
        yield return new WaitForSeconds(loadingTime);
        NextPlayer();
        ApplicationEvents.OnLoadingEnd();
        PauseView.messegeText = PAUSE_YOUR_TURN;
        PauseView.playerNameText = Instance.GetCurrentPlayerName();
        PauseView.playerAvatarIndex = players[currentPlayerIndex].AvatarIndex;

        PauseGame();
    }

    private void UpdateProgressBar(float timeLeft)
    {
        progressBar.Value = GetPercentOfTimeLeft(timeLeft);
    }

    /// <summary>
    /// Converts seconds left into a 0 to 100 percentage of the base time, clamped so that time
    /// above the base shows a full bar and negative time an empty one. With a base of 60, 15 s
    /// gives 25.
    /// </summary>
    private float GetPercentOfTimeLeft(float timeLeft)
    {
        return Mathf.Clamp(100 * timeLeft / GameSettings.PlayerBaseTime, 0, 100);
    }

    /// <summary>
    /// Reverses the last recorded Turn by taking its points and bonus time away from the player
    /// seated before the current one.
    /// </summary>
    private void SubstractParameters()
    {
        SubstractPoints(turnHistory[turnHistory.Count - 1].points, GetLastPlayerIndex());
        SubstractTime(turnHistory[turnHistory.Count - 1].time, GetLastPlayerIndex());
    }

    private void SubstractPoints(int pointsToRemove, int playerID)
    {
        players[playerID].Points -= pointsToRemove;
    }

    private void SubstractTime(float timeToRemove, int playerID)
    {
        players[playerID].TimeLeft -= timeToRemove;
    }
 
    /// <summary>
    /// Scores one point per character plus GameSettings.BonusPoints per occurrence of the points
    /// letter, and adds GameSettings.BonusTime per occurrence of the time letter to the current
    /// player's clock. With BonusPoints at 2 and "a" as the points letter, "banana" scores 6 + 2 *
    /// 3 = 12. A Turn is recorded even for the empty word that SkipWord passes.
    /// </summary>
    private void CalculatePoints(string newWord)
    {
        int newPoints = newWord.Length;

        if (ContainsLetter(newWord, bonusLetterPoints))
        {
            Debug.Log("bonus points");
            newPoints += GameSettings.BonusPoints * ContainsLetterCount(newWord, bonusLetterPoints);
        }

        players[currentPlayerIndex].Points += newPoints;

        float newTime = 0f;

        if (ContainsLetter(newWord, bonusLetterTime))
        {
            Debug.Log("bonus time");
            newTime = GameSettings.BonusTime * ContainsLetterCount(newWord, bonusLetterTime);
            players[currentPlayerIndex].TimeLeft += newTime;
        }

        turnHistory.Add(new Turn(newPoints, newTime, currentTurn));
    }

    /// <summary>
    /// Closes the points popup and switches to the pause view; the next round starts through
    /// OnRoundStart, which NewRound handles.
    /// </summary>
    private void PauseGame()
    {
        ApplicationEvents.OnHidePointsPopup();
        ApplicationEvents.OnViewChange(ViewList.ViewType.PauseView);
    }

    /// <summary>
    /// Advances to the next seat, wrapping from the last seat back to 0.
    /// </summary>
    private void NextPlayer()
    {           
        currentPlayerIndex++;
       
        if (currentPlayerIndex >= players.Length)
        {
            currentPlayerIndex = 0;
        }
    }

    /// <summary>
    /// Copies the alphabet, removes lastLetter, then draws two letters without replacement. As a
    /// result, the two bonus letters differ from each other and from the letter the next word must
    /// start with.
    /// </summary>
    private void SetBonusLetters()
    {
        tempLettersList.Clear();
        // A fresh copy each round restores the letters removed by the previous round's draws.
        tempLettersList = new List<char>(lettersList);
        tempLettersList.Remove(lastLetter);

        bonusLetterPoints = GetRandomLetter();
        bonusLetterTime = GetRandomLetter();

        bonusLetterPointsText.text = bonusLetterPoints.ToString();
        bonusLetterSecondsText.text = bonusLetterTime.ToString();
    }

    private void SetPlayerTitle()
    {
        playerNameText.text = players[currentPlayerIndex].Name;
        playerPointsText.text = string.Format(POINTS, players[currentPlayerIndex].Points);
        turnNumberText.text = currentTurn.ToString();
    }

    /// <summary>
    /// A human uses the avatar skeleton chosen by its AvatarIndex, and the computer uses a fixed
    /// one. Initialize(true) rebuilds the graphic with the new data.
    /// </summary>
    private void SetPlayerAvatar()
    {
        if (players[currentPlayerIndex].Type == Player.PlayerType.Human)
        {
            playerAvatar.skeletonDataAsset = AvatarPanel.Instance.GetAvatarSkeletonData(players[currentPlayerIndex].AvatarIndex);
        }
        else
        {
            playerAvatar.skeletonDataAsset = AvatarPanel.Instance.computerSkeletonData;
        }

        playerAvatar.Initialize(true);
    }

    /// <summary>
    /// Blanks every opponent slot, then fills the slots in seat order with every player except the
    /// current one, so slot 0 holds the first other seat. A player whose AvatarIndex is below -1
    /// leaves its slot blank, while the computer's -1 passes the check.
    /// </summary>
    private void SetOpponentsData()
    {
        for (int i = 0; i < opponentAvatar.Length; i++)
        {
            opponentAvatar[i].sprite = transparency;
        }
        for(int i = 0; i<opponentPoints.Length; i++)
        {
            opponentPoints[i].text = string.Empty;
        }

        List<Player> opponentsList = new List<Player>();

        for(int i = 0; i<players.Length; i++)
        {
            if(i != currentPlayerIndex)
            {
                opponentsList.Add(players[i]);
            }
        }

        for (int j = 0; j < opponentsList.Count; j++)
        {
                if (opponentsList[j].AvatarIndex >= -1)
                {
                opponentAvatar[j].sprite = AvatarPanel.Instance.GetAvatar(opponentsList[j].AvatarIndex);
                opponentPoints[j].text = opponentsList[j].Points + " <font=\"CORBELB SDF\" material=\"CORBELB SDF Material\"> pts</font>";
                }
        }
    }

    /// <summary>
    /// Splits lastWord into everything but its final character and that character, so "cat" becomes
    /// "ca" followed by a larger "t".
    /// </summary>
    private void SetLastWordText()
    {
        string partLastWord = lastWord.Remove(lastWord.Length - 1);
        lastWordText.text = string.Format(LAST_WORD, partLastWord, lastLetter); 
    }

    /// <summary>
    /// Takes the final character of lastWord, which must therefore be non-empty.
    /// </summary>
    private void SetLastLetter()
    {
        Debug.Log("last word " + lastWord);
        lastLetter = lastWord[lastWord.Length - 1];
        Debug.Log("last letter " + lastLetter);
    }

    /// <summary>
    /// Each call appends the 26 lowercase Latin letters to lettersList.
    /// </summary>
    private void LoadBonusLetterList()
    {
        lettersList.AddRange("qwertyuiopasdfghjklzxcvbnm");
    }

    /// <summary>
    /// Loads the text resource named en_v2 and splits it into one word per line. Each line is
    /// trimmed, so trailing whitespace such as a carriage return does not stay attached to the
    /// word. If the asset is missing, wordsArray stays null.
    /// </summary>
    private void LoadWordsArray()
    {
        TextAsset wordsFile = Resources.Load("en_v2", typeof(TextAsset)) as TextAsset;

        if (wordsFile == null)
        {
            Debug.Log("db not loaded, check asset name!");
            return;
        }

        wordsArray = wordsFile.text.Split('\n');

        for (int i = 0; i < wordsArray.Length; i++)
        {
            wordsArray[i] = wordsArray[i].Trim();
        }

        Debug.Log("array loaded, count " + wordsArray.Length);
    }

    /// <summary>
    /// Picks a random word of at most 8 characters from the range of words starting with letter,
    /// and returns "error" when no word starts with it.
    /// </summary>
    private string GetWordOnLetter(char letter)
    {
        string randomWord;

        int firstIndex = GetFirstIndexOfLetter(letter);
        int lastIndex = GetLastIndexOfLetter(letter, firstIndex);

        if (firstIndex == -1 || lastIndex == -1)
        {
            Debug.Log("nie ma slowa na litere " + letter);
            return "error";
        }

        // Random.Range with int arguments excludes its upper bound, so the increment lets the last
        // word of the range be drawn.
        lastIndex++;


        do
        {
            randomWord = wordsArray[Random.Range(firstIndex, lastIndex)];
        } while (randomWord.Length > 8);

            return randomWord;
    }

    /// <summary>
    /// Linear scan from the start of the list; returns -1 when no word begins with letter.
    /// </summary>
    private int GetFirstIndexOfLetter(char letter)
    {
        for (int i = 0; i < wordsArray.Length; i++)
        {
            if (wordsArray[i][0] == letter)
            {
                Debug.Log("first i = " + i);
                return i;
            }
        }

        Debug.Log("no found first");
        return -1;
    }

    /// <summary>
    /// Scans back from the end only as far as firstIndex. When firstIndex is -1 it walks the whole
    /// array, but the caller then discards the result.
    /// </summary>
    private int GetLastIndexOfLetter(char letter, int firstIndex)
    {
        for (int i = wordsArray.Length - 1; i >= firstIndex; i--)
        {
            if (wordsArray[i][0] == letter)
            {
                Debug.Log("last i = " + i);
                return i;
            }
        }

        Debug.Log("no found last");
        return -1;
    }

    /// <summary>
    /// Picks the opening word for a match, limited to 4 characters or fewer. As with
    /// GetWordOnLetter, a list with no such word would loop forever.
    /// </summary>
    private string GetRandomWord()
    {
        string randomWord = string.Empty;

        //filter word too long
        do
        {
            randomWord = wordsArray[Random.Range(0, wordsArray.Length)];
        } while (randomWord.Length > 4);

        return randomWord.Trim();
    }

    /// <summary>
    /// Multiplayer creates GetPlayersNumber() + 1 human players from the SettingsView avatar and
    /// name for each seat. Singleplayer creates the human at index 0 and a player named Computer at
    /// index 1. Online leaves players null, since online players come from MultiplayerGameData.
    /// </summary>
    private void CreatePlayers()
    {
        currentPlayerIndex = 0;
        players = null;

        if (CurrentGameMode == GameMode.Multiplayer)
        {
            players = new Player[SettingsView.GetPlayersNumber() + 1];

            for (int i = 0; i < players.Length; i++)
            {
                players[i] = new Player(SettingsView.GetPlayerAvatar(i), SettingsView.GetPlayerName(i), GameSettings.PlayerBaseTime, 0, Player.PlayerType.Human, 1);
            }
        }
        else if (CurrentGameMode == GameMode.Singleplayer)
        {
            players = new Player[2];
            players[0] = new Player(SettingsView.GetPlayerAvatar(0), SettingsView.GetPlayerName(0), GameSettings.PlayerBaseTime, 0, Player.PlayerType.Human, 1);
            players[1] = new Player(-1, "Computer", GameSettings.PlayerBaseTime, 0, Player.PlayerType.Computer, 0);
        }
    }

    /// <summary>
    /// Exact, case-sensitive linear search over the whole word list.
    /// </summary>
    public bool CheckWordExist(string word)
    {
        for (int i = 0; i < wordsArray.Length; i++)
        {
            if (wordsArray[i] == word)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns true when word appears at least once in usedWords; an empty list returns false at
    /// once.
    /// </summary>
    private bool CheckWordUsed(string word)
    {
        if (usedWords.Count == 0)
        {
            return false;
        }

        int countNumber = 0;
        for (int i = 0; i < usedWords.Count; i++)
        {
            if (usedWords[i] == word)
            {
                countNumber++;
            }
        }

        if (countNumber > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Draws and removes a random letter from tempLettersList. The upper bound of Random.Range is
    /// exclusive, so every drawn index is valid while the list is non-empty.
    /// </summary>
    private char GetRandomLetter()
    {
        int randomIndex = Random.Range(0, tempLettersList.Count);
        char randomLetter = tempLettersList[randomIndex];
        tempLettersList.RemoveAt(randomIndex);

        return randomLetter;
    }

    /// <summary>
    /// Lowercases the word but not the letter, so it only matches lowercase letters such as those
    /// in lettersList.
    /// </summary>
    private bool ContainsLetter(string word, char letter)
    {
        return word.ToLower().Contains(letter);
    }

    /// <summary>
    /// Counts exact matches of letter in word without changing case.
    /// </summary>
    private int ContainsLetterCount(string word, char letter)
    {
        return word.Count(x => x == letter);
    }
}
