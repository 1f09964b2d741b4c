/*
 * Runs a leaderboard window and a record-mode run timer from one scene object that outlives scene
 * loads and is reached through the static instance. Lists are cached per key of difficulty, escape
 * type, time period and region. UpdateRankingData shows a cached list or requests one through
 * ServerManager.GetScores, OnGetRankingsFromServer parses a JSON reply into RankingItemData rows,
 * and OnGetRankings picks the current list, may insert the player's saved time, merges daily rows
 * into the weekly list and fills the reused row views. The timer is a coroutine that measures from
 * startTime, which pause and resume shift forward, and the finish handlers either send the score
 * at once or open the name window. Scores are run times in seconds, where lower ranks higher.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using System.Linq;

using DarkTonic.MasterAudio;
using I2.Loc;

/// <summary>
/// Awake sets the static instance to the newest copy, and RankingOptionButton reaches the manager
/// through it.
/// </summary>
public class RankingManager : MonoBehaviour
{
	public static RankingManager instance;
    public GameObject window;
    public GameObject rankingItemPrefab;
    public GameObject loadingPanel;

    public GameObject enterNameWindow;

    public GameObject noConnectionRefreshButton;
    public GameObject noConnectionErrorPanel;

    public GameObject ownRankingItem;
    public GameObject noRankingAvailable;

    /// <summary>
    /// Display name for submitted scores, loaded from preferences in Awake; OnGetRankings matches
    /// it together with the player ID to find the player's own row.
    /// </summary>
    public string rankingName;

    public bool logEnabled = false;

    /// <summary>
    /// Each current filter value comes from the selected button of its group, and falls back to a
    /// fixed default (GHOST, MAINDOOR, DAILY, WORLD) when no button is selected. Together the four
    /// values form the key of a cached RankingCombination.
    /// </summary>
    public Difficulty currentDifficultyOption
    {
        get
        {
            if (selectedDiffButton != null)
                return ((DifficultyOptionButton)selectedDiffButton).difficulty;
            return Difficulty.GHOST;
        }        
    }
    public EscapeOption currentEscapeOption
    {
        get
        {
            if (selectedEscButton != null)
                return ((EscapeOptionButton)selectedEscButton).escapeType;
            return EscapeOption.MAINDOOR;
        }
        
    }
    public TimeOption currentTimeOption
    {
        get {
            if (selectedTimeButton != null)
                return ((TimeOptionButton)selectedTimeButton).timeType;
            return TimeOption.DAILY;
        }
    }

    public LocalizationOption currentLocalization {
        get
        {
            if (selectedLocalizationButton != null)
                return ((LocalizationOptionButton)selectedLocalizationButton).locType;
            return LocalizationOption.WORLD;
        }
    }
    public Color localRankingHighlightColor;

    /// <summary>
    /// Start highlights these four buttons, so all four must be assigned before Start runs.
    /// </summary>
    public RankingOptionButton selectedDiffButton;
    public RankingOptionButton selectedEscButton;
    public RankingOptionButton selectedTimeButton;
    public RankingOptionButton selectedLocalizationButton;

    /// <summary>
    /// Upper bound on the rows MergeRankings keeps in a list.
    /// </summary>
    int maxRankingAmount = 100;
    /// <summary>
    /// Each GenerateRankingItems call creates rankingLoadRateAmount row objects;
    /// loadedRankingAmount counts the rows created so far and is the next start index.
    /// </summary>
    public int rankingLoadRateAmount = 10;
    public int loadedRankingAmount;

    /// <summary>
    /// Reused row views. RefreshRankingsUI fills them in order from the current list and hides the
    /// rest, so no more rows show than items exist.
    /// </summary>
    public List<RankingItemBehaviour> rankingItems;
    public Transform rankingScroll;

    /// <summary>
    /// One entry per option key. Entries are added and never removed; a failed fetch only empties
    /// an entry's rows.
    /// </summary>
    public List<RankingCombination> rankings = new List<RankingCombination>();

    public RankingCombination currentCombination;

    private void Awake()
    {
        instance = this;

        DontDestroyOnLoad(gameObject);

        // An empty string means no name is saved. OnFinishRecordMode checks for the preference key
        // itself rather than this value.
        rankingName = PlayerPrefs.GetString("rankingName", "");
    }

    void Start()
    {
        loadedRankingAmount = 0;

        // SelectButton only sets the highlight, and no data loads until ShowWindow.
        selectedDiffButton.SelectButton();
        selectedEscButton.SelectButton();
        selectedTimeButton.SelectButton();
        selectedLocalizationButton.SelectButton();
    }

    public void ShowWindow()
    {
        MasterAudio.PlaySound("button");
        window.SetActive(true);

        // Opening the window loads the list for the current selection, either from the cache or
        // from the server.
        UpdateRankingData();
    }

    public void HideWindow()
    {
        MasterAudio.PlaySound("button");
        window.SetActive(false);
    }

    public void ShowEnterNameWindow()
    {
        enterNameWindow.SetActive(true);
    }

    public void OnTrySendScore()
    {
        SendScore();
    }

    public void OnCloseEnterNameWindow()
    {
        enterNameWindow.SetActive(false);
    }

    /// <summary>
    /// Parsed rows hold lowercased country codes, so a new flag matches only if its code is
    /// lowercase too. Hidden rows are skipped.
    /// </summary>
    public void OnNewFlagAdded(CountryFlag newFlag)
    {
        foreach (RankingItemBehaviour item in rankingItems)
        {
            if (item.gameObject.activeSelf && newFlag.code == item.data.code)
            {
                item.UpdateFlag(newFlag.flag_tex);
            }
        }
    }

    /// <summary>
    /// None before a run or after a forced stop, Running while the timer coroutine counts, Paused
    /// between pause and resume, Finished once the run has ended. RecordModeTimer loops until
    /// Finished.
    /// </summary>
    public enum TimerState
    {
        None,
        Running,
        Paused,
        Finished
    }

    public TimerState timerState = TimerState.None;

    /// <summary>
    /// startTime is the run start, shifted forward by each pause. pausedTime holds the length of
    /// the latest pause until RecordModeTimer adds it to startTime on restart.
    /// elapsedTimeRecordMode is the last measured run time, used for display and scoring.
    /// </summary>
    public DateTime startTime;
    public TimeSpan pausedTime= new TimeSpan(0,0,0);
    public DateTime pausedStartTime;
    public TimeSpan elapsedTimeRecordMode;

    /// <summary>
    /// Stops the run without a result: the state returns to None and the pause offset is cleared,
    /// while elapsedTimeRecordMode keeps its last value.
    /// </summary>
    public void OnForceStopRecordMode()
    {
        if (VariablesGlobales.recordMode)
        {
            // Stopping by name works because every start of this coroutine uses the same string
            // name.
            StopCoroutine("RecordModeTimer");
            pausedTime = new TimeSpan(0, 0, 0);
            timerState = TimerState.None;

            GameUIController.instance.recordModeTimerTxt.gameObject.SetActive(false);
        }
    }

    public void StartRecordMode()
    {
        // When record mode is off, the state is just reset to None and no timer starts.
        timerState = TimerState.None;

        if (VariablesGlobales.recordMode)
        {
            // Cleared so that the first RecordModeTimer pass adds nothing to the fresh start time.
            pausedTime = new TimeSpan(0, 0, 0);

            GameUIController.instance.recordModeTimerTxt.gameObject.SetActive(true);

            timerState = TimerState.Running;

            // Every timestamp here comes from UnbiasedTime, so start, pause and elapsed values
            // share one clock.
            startTime = UnbiasedTime.Instance.Now();

            StartCoroutine("RecordModeTimer");
        }
        
    }

    public void OnPauseTimer()
    {
        if (VariablesGlobales.recordMode)
        {
            timerState = TimerState.Paused;

            // OnResumeTimer measures the paused span from this moment.
            pausedStartTime = UnbiasedTime.Instance.Now();

            StopCoroutine("RecordModeTimer");
        }
        
    }

    public void OnResumeTimer()
    {
        if (VariablesGlobales.recordMode)
        {
            timerState = TimerState.Running;

            // Example: a pause at 10:00:00 and a resume at 10:00:30 give 30 s, which
            // RecordModeTimer adds to startTime so the run clock skips the pause. The new value
            // replaces the previous one rather than adding to it, because each earlier pause was
            // already applied.
            pausedTime = UnbiasedTime.Instance.Now() - pausedStartTime;

            StartCoroutine("RecordModeTimer");
        }
        
    }

    public void OnGameOver()
    {
        if (VariablesGlobales.recordMode)
        {
            timerState = TimerState.Finished;

            StopCoroutine("RecordModeTimer");

            // elapsedTimeRecordMode keeps its last measured value, which the scoring methods read
            // later.
            pausedTime = new TimeSpan(0, 0, 0);

            GameUIController.instance.recordModeTimerTxt.gameObject.SetActive(false);
        }
            
    }

    public string GetLastScoreFormatedString()
    {
        // Whole seconds plus the millisecond part; for example, 125 s and 500 ms give 125.5.
        // SendScore and OnCheckRecordForSend use the same sum, so the shown value and the sent
        // value match.
        float score = (int)elapsedTimeRecordMode.TotalSeconds + (elapsedTimeRecordMode.Milliseconds / 1000f);

        int flooredScore = (int)score;
        // Minutes, then seconds with their fraction. Example: 125.5
        // gives 2 and 5.5, formatted as "02:05.500". The integer division happens before
        // FloorToInt, so the call only casts.
        int minutes = Mathf.FloorToInt(flooredScore / 60);
        float seconds = (flooredScore % 60) + (score - flooredScore);

        return string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00.000"));
    }

    /// <summary>
    /// Uses the same layout as GetLastScoreFormatedString for any seconds value. Minutes are not
    /// capped at 59: 3725.25 gives 62 minutes and 5.25 seconds, shown as "62:05.250".
    /// </summary>
    public string GetFormatedFloat(float score)
    {
        int flooredScore = (int)score;
        int minutes = Mathf.FloorToInt(flooredScore / 60);
        float seconds = (flooredScore % 60) + (score - flooredScore);

        return string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00.000"));
    }

    /// <summary>
    /// Sends the run time in seconds with the escape type of the last game, not the escape option
    /// selected in the window.
    /// </summary>
    public void SendScore()
    {
        float score = (int)elapsedTimeRecordMode.TotalSeconds + (elapsedTimeRecordMode.Milliseconds / 1000f);

        ServerManager.instance.SendScore(score, VariablesGlobales.escapeType);
    }

    public void OnScoreSent()
    {
        // This flag makes OnGetRankings merge the player's saved record into matching cached lists
        // until all four period and region lists hold it.
        VariablesGlobales.recordSent = true;
        OnCloseEnterNameWindow();
    }

    public void OnScoreNotSentError()
    {
        // The error is passed on only while the name window is open.
        if(enterNameWindow.gameObject.activeSelf)
            enterNameWindow.GetComponent<RankingEnterNameWindow>().OnGetError();
    }

    /// <summary>
    /// Blinks the timer text, hidden for half a second and then shown for half a second, until the
    /// coroutine is stopped by name in OnCheckRecordForSend.
    /// </summary>
    public IEnumerator FlickRecord()
    {
        GameUIController.instance.recordModeTimerTxt.gameObject.SetActive(true);

        while (true)
        {
            GameUIController.instance.recordModeTimerTxt.gameObject.SetActive(false);

            yield return new WaitForSeconds(0.5f);

            GameUIController.instance.recordModeTimerTxt.gameObject.SetActive(true);

            yield return new WaitForSeconds(0.5f);
        }
    }

    public void OnCheckRecordForSend()
    {
        if (logEnabled)
            Debug.Log("OnCheckRecordForSend");

        // Matches the string-started coroutine from OnFinishRecordMode. If that coroutine is not
        // running, the call has no effect.
        StopCoroutine("FlickRecord");

        timerState = TimerState.Finished;

        GameUIController.instance.recordModeTimerTxt.gameObject.SetActive(false);

        // The message is hidden first and shown again only when the condition below holds.
        GameUIController.instance.schoolLeftTimeMessage.SetActive(false);

        // The time message and the name window appear only when record mode is on and
        // ServerManager.isLastVersion is true.
        if (VariablesGlobales.recordMode && ServerManager.instance.isLastVersion)
        {
            float score = (int)elapsedTimeRecordMode.TotalSeconds + (elapsedTimeRecordMode.Milliseconds / 1000f);

            // The localized text holds a "{0}" slot, which is filled with the formatted time, for
            // example "02:05.500".
            string message = LocalizationManager.GetTranslation("left_school_time").Replace("{0}", GetFormatedFloat(score));

            GameUIController.instance.schoolLeftTimeMessage.SetActive(true);

            GameUIController.instance.schoolLeftTimeMessage.GetComponent<TextMeshProUGUI>().text = message;

            // When OnFinishRecordMode has already sent the score under a saved name, the name
            // window is skipped.
            if(!GameUIController.instance.scoreWasSent)
                ShowEnterNameWindow();
        }

        
    }

    /// <summary>
    /// Setting Finished ends the RecordModeTimer loop on its next frame, which freezes
    /// elapsedTimeRecordMode for sending.
    /// </summary>
    public void OnFinishRecordMode()
    {
        timerState = TimerState.Finished;

        if(logEnabled)
            Debug.Log("On Finish Record Mode");

        if (VariablesGlobales.recordMode && ServerManager.instance.isLastVersion)
        {
            if (logEnabled)
                Debug.Log("Flick Record");

            StartCoroutine("FlickRecord");

            // With a saved name, the score goes out at once; without one, the name window opened
            // by OnCheckRecordForSend collects a name first.
            if (PlayerPrefs.HasKey("rankingName"))
            {
                if (logEnabled)
                    Debug.Log("Send record " + elapsedTimeRecordMode.ToString());

                SendScore();

                // OnCheckRecordForSend reads this flag to decide whether to skip the name window.
                GameUIController.instance.scoreWasSent = true;
            }
        }
    }

    /// <summary>
    /// Runs once per frame until the state is Finished, measuring elapsed time from the
    /// pause-shifted start. Pausing stops the coroutine entirely, so no time counts while paused.
    /// </summary>
    public IEnumerator RecordModeTimer()
    {
        // Applied once per start: zero on a new run, or the latest pause span after a resume.
        startTime += pausedTime;

        while (timerState != TimerState.Finished)
        {
            elapsedTimeRecordMode = UnbiasedTime.Instance.Now() - startTime;


            // Under an hour, the text shows minutes, seconds and milliseconds, for example
            // "02:05.500". From one hour up, the standard TimeSpan text with hours is used.
            if (elapsedTimeRecordMode.Hours == 0)
            {
                GameUIController.instance.recordModeTimerTxt.text = string.Format("{0}:{1}.{2}", elapsedTimeRecordMode.Minutes.ToString("00"), elapsedTimeRecordMode.Seconds.ToString("00"), elapsedTimeRecordMode.Milliseconds.ToString("000"));
            }
            else
            {
                GameUIController.instance.recordModeTimerTxt.text = elapsedTimeRecordMode.ToString();
            }

            yield return null;
        }
    }

    /// <summary>
    /// Callable from the editor context menu. Creates the next batch of rows; for example, with a
    /// rate of 10 and 0 loaded, it makes rows 0 to 9 and moves the counter to 10.
    /// </summary>
    [ContextMenu("GenerateRankingItems")]
    public void GenerateRankingItems()
    {
        int maxLimit = loadedRankingAmount + rankingLoadRateAmount;

        for (int i = loadedRankingAmount; i < maxLimit; i++)
        {
            GameObject rankingItem = GetRankingItemInstance(i);
            // Assigning the parent this way keeps the world transform, so the local scale is reset
            // to one afterwards.
            rankingItem.transform.parent = rankingScroll;
            rankingItem.transform.localScale = Vector3.one;
            rankingItems.Add(rankingItem.GetComponent<RankingItemBehaviour>());
        }

        loadedRankingAmount += rankingLoadRateAmount;
    }

    /// <summary>
    /// Expects a JSON object with a "daily" or "weekly" array, chosen by the current time option.
    /// Each row has the keys l (seconds), p (country code), i (ID), n (name) and a (days).
    /// Positions count from 1 in array order, so the server's order becomes the ranking order.
    /// </summary>
    public void OnGetRankingsFromServer(string txt)
    {
        if (noConnectionErrorPanel.activeSelf)
            noConnectionErrorPanel.SetActive(false);

        if (logEnabled)
            Debug.Log("Rankings data = " + txt);

        List<RankingItemData> rankingInfoReturned = new List<RankingItemData>();

        I2.Loc.SimpleJSON.JSONClass json = I2.Loc.SimpleJSON.JSON.Parse(txt) as I2.Loc.SimpleJSON.JSONClass;

        int counter = 1;

        string periodKey = currentTimeOption == TimeOption.DAILY ? "daily" : "weekly";

        var rankingsToShow = json[periodKey] as I2.Loc.SimpleJSON.JSONArray;
        foreach (I2.Loc.SimpleJSON.JSONClass row in rankingsToShow)
        {
            float timeScore = row["l"].AsFloat;

            string countryCode = row["p"];

            // ---- TEST PARCHEAR PAISES VACIOS -----
            if (string.IsNullOrEmpty(countryCode))
            {
                if (logEnabled)
                    Debug.Log("Parchear pais de ID=" + (string)row["i"]);

                // A row without a country gets the US code, so it still has a flag to show.
                countryCode = "US";
            }

            // A flag download starts only when the lowercase code is neither in flags_temp nor
            // already in flags.
            if (!ServerManager.instance.flags_temp.Contains(countryCode.ToLower()) && !ServerManager.instance.flags.Exists(c => c.code == countryCode.ToLower()))
            {
                ServerManager.instance.StartCoroutine(ServerManager.instance.GetFlagTexture(countryCode.ToLower()));
            }

            RankingItemData rData = new RankingItemData(counter, row["i"].AsInt, countryCode.ToLower(), row["n"], row["a"].AsInt, GetFormatedFloat(timeScore), timeScore);

            rankingInfoReturned.Add(rData);

            counter++;
        }

        // The parsed list either replaces the rows of the cached entry for the current key or
        // starts a new entry. In both cases the load time is reset, which restarts the refresh
        // countdown.
        if (!rankings.Exists(rc => rc.difficulty == currentDifficultyOption && rc.escapeType == currentEscapeOption && rc.time == currentTimeOption && rc.localization == currentLocalization))
        {
            AddNewRankingsCombination(currentDifficultyOption, currentEscapeOption, currentTimeOption, currentLocalization, rankingInfoReturned);
        }
        else
        {
            rankings.Find(rc => rc.difficulty == currentDifficultyOption && rc.escapeType == currentEscapeOption && rc.time == currentTimeOption && rc.localization == currentLocalization).OnUpdateData(rankingInfoReturned);
        }

        OnGetRankings();

        loadingPanel.SetActive(false);

    }

    /// <summary>
    /// Retry after a failed fetch: hides the retry button and repeats the request for the current
    /// selection.
    /// </summary>
    public void RefreshConnection()
    {
        MasterAudio.PlaySound("button");

        noConnectionRefreshButton.SetActive(false);

        string timeSelected = "daily";
        if (currentTimeOption == TimeOption.WEEKLY)
            timeSelected = "weekly";

        loadingPanel.SetActive(true);
        ServerManager.instance.GetScores(currentDifficultyOption, currentEscapeOption, currentLocalization, timeSelected);
    }

    public void OnFailedGetRankingsFromServer()
    {
        // Emptying the cached rows makes RankingCombinationExists false for this key, so the next
        // UpdateRankingData fetches again instead of showing old rows.
        RankingCombination combFound = rankings.Find(r => r.difficulty == currentDifficultyOption && r.escapeType == currentEscapeOption && r.time == currentTimeOption && r.localization == currentLocalization);

        if (combFound != null)
        {
            combFound.rankings.Clear();
        }
        
        for(int i = 0; i < rankingItems.Count; i++)
        {
            rankingItems[i].gameObject.SetActive(false);
        }

        loadingPanel.SetActive(false);

        noConnectionErrorPanel.SetActive(true);
        noConnectionRefreshButton.SetActive(false);

        refreshRankingButton.SetActive(false);

        // The retry button appears one second later.
        StartCoroutine("WaitAndShowRefreshButton");

        // Stopped so that the refresh button is not shown again while the error panel is up.
        StopCoroutine("UpdateRankingRoutine");
    }

    public IEnumerator WaitAndShowRefreshButton()
    {
        yield return new WaitForSeconds(1f);

        noConnectionRefreshButton.SetActive(true);
    }

    /// <summary>
    /// The RankingCombination constructor takes the time option before the escape option, unlike
    /// this method's parameter order.
    /// </summary>
    public void AddNewRankingsCombination(Difficulty d, EscapeOption escType, TimeOption timeType, LocalizationOption loc, List<RankingItemData> data)
    {
        rankings.Add(new RankingCombination(d, timeType, escType, loc, data));
    }

    /// <summary>
    /// Merges the player's saved time into a list. On an empty list it becomes the only row; if the
    /// player is absent, it goes ahead of the first slower row; if the player is listed, the stored
    /// time is lowered when the saved one is faster. Example: scores 40 and 80 with a saved 60
    /// insert at index 1, and positions become 1, 2, 3.
    /// </summary>
    public void InjectLastPlayerRecordOnCombination(RankingCombination combination, float score)
    {
        if (combination.rankings.Count == 0)
        {
            // With an empty list the player's own time becomes the only row. Days 1 is a fixed
            // value here.
            combination.rankings.Add(new RankingItemData(1, ServerManager.instance.playerID, AdsManager.instance.GetCountryCodeFromPrefs(), rankingName, 1, GetFormatedFloat(score), score));
        }
        else
        {
            if (!combination.rankings.Exists(ri => ri.id == ServerManager.instance.playerID))
            {
                bool insertedRecord = false;

                // Only indices below rankingItems.Count are scanned, so a time slower than every
                // row in that span is not inserted.
                for (int i = 0; i < rankingItems.Count; i++)
                {
                    if (combination.rankings.Count - 1 >= i)
                    {
                        RankingItemData row = combination.rankings[i];

                        if (!insertedRecord)
                        {
                            if (score < row.score)
                            {
                                insertedRecord = true;

                                Debug.Log("Insertar record nuevo de local!!");

                                combination.rankings.Insert(i, new RankingItemData(i, ServerManager.instance.playerID,AdsManager.instance.GetCountryCodeFromPrefs(), rankingName, 1, GetFormatedFloat(score), score));
                            }
                        }
                    }
                }
            }
            else
            {
                RankingItemData rDataPlayer = combination.rankings.Find(ri => ri.id == ServerManager.instance.playerID);

                // Lower is better, so only a faster saved time replaces the listed one.
                if (rDataPlayer.score > score)
                {
                    rDataPlayer.score = score;
                    rDataPlayer.time = GetFormatedFloat(rDataPlayer.score);
                }
            }
        }

        // Rows are numbered from 1 by their place, as the server numbers them.
        for (int i = 0; i < combination.rankings.Count; i++) combination.rankings[i].position = i + 1;
    }

    /// <summary>
    /// Both calls in this class happen once an entry exists for the current key, and the lookup
    /// below relies on that. It then shows the list, folds daily rows into the weekly list, fills
    /// the own-row view and restarts the refresh countdown.
    /// </summary>
    public void OnGetRankings()
    {
        currentCombination = rankings.Find(rc => rc.difficulty == currentDifficultyOption && rc.escapeType == currentEscapeOption && rc.time == currentTimeOption && rc.localization == currentLocalization);

        if (VariablesGlobales.recordSent)
        {
            // The saved best time is stored under "ranking_" plus the difficulty and escape
            // numbers, for example "ranking_2_1" for difficulty 2 and escape 1.
            bool ownRankingExists = PlayerPrefs.HasKey("ranking_" + ((int)currentDifficultyOption).ToString() + "_" + ((int)currentEscapeOption).ToString());

            if (ownRankingExists)
            {
                // Injection happens only for the mode of the last game, and once per cached list,
                // as marked by lastRecordUpdated.
                if ((int)currentEscapeOption == VariablesGlobales.escapeType && (int)currentDifficultyOption == VariablesGlobales.lastDifficulty && !currentCombination.lastRecordUpdated)
                {
                    float ownScore = PlayerPrefs.GetFloat("ranking_" + ((int)currentDifficultyOption).ToString() + "_" + ((int)currentEscapeOption).ToString());

                    InjectLastPlayerRecordOnCombination(currentCombination, ownScore);

                    currentCombination.lastRecordUpdated = true;

                    // recordSent clears only when the daily and weekly lists for both DEVELOPERS
                    // and WORLD in this mode all hold the record, so lists loaded later still
                    // receive it.
                    bool daily_developers = rankings.Exists(rc => rc.difficulty == currentDifficultyOption && rc.escapeType == currentEscapeOption && rc.time == TimeOption.DAILY && rc.localization == LocalizationOption.DEVELOPERS && rc.lastRecordUpdated);
                    bool weekly_developers = rankings.Exists(rc => rc.difficulty == currentDifficultyOption && rc.escapeType == currentEscapeOption && rc.time == TimeOption.WEEKLY && rc.localization == LocalizationOption.DEVELOPERS && rc.lastRecordUpdated);
                    bool daily_world = rankings.Exists(rc => rc.difficulty == currentDifficultyOption && rc.escapeType == currentEscapeOption && rc.time == TimeOption.DAILY && rc.localization == LocalizationOption.WORLD && rc.lastRecordUpdated);
                    bool weekly_world = rankings.Exists(rc => rc.difficulty == currentDifficultyOption && rc.escapeType == currentEscapeOption && rc.time == TimeOption.WEEKLY && rc.localization == LocalizationOption.WORLD && rc.lastRecordUpdated);

                    if (daily_developers && weekly_developers && daily_world && weekly_world)
                    {
                        VariablesGlobales.recordSent = false;
                    }
                }
            }
        }


        RefreshRankingsUI();

        // While daily rows are shown, they are merged into the cached weekly list of the same mode
        // and region, so a new daily time also appears in the weekly view without a new fetch.
        if(currentTimeOption == TimeOption.DAILY)
        {
            RankingCombination weeklyCombFound = rankings.Find(rc => rc.difficulty == currentDifficultyOption && rc.escapeType == currentEscapeOption && rc.localization == currentLocalization && rc.time == TimeOption.WEEKLY);
            
            if (weeklyCombFound != null)
            {
                if (weeklyCombFound.rankings != null && weeklyCombFound.rankings.Count > 0)
                {
                    MergeRankings(currentCombination, weeklyCombFound);
                }
            }
        }

        // The own row is matched on both name and ID. On a miss, only the position text is hidden,
        // and the name and time filled by UpdateRankingData stay.
        if (currentCombination.rankings.Exists(r => r.playerName == rankingName && r.id == ServerManager.instance.playerID))
        {
            RankingItemData ownItemData = currentCombination.rankings.Find(r => r.playerName == rankingName && r.id == ServerManager.instance.playerID);

            ownRankingItem.SetActive(true);
            noRankingAvailable.SetActive(false);

            ownRankingItem.transform.GetChild(0).gameObject.SetActive(true);

            ownRankingItem.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = ownItemData.position.ToString();
            ownRankingItem.transform.GetChild(1).GetComponent<Text>().text = rankingName;
            ownRankingItem.transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = ownItemData.time;
        }
        else
        {
            ownRankingItem.transform.GetChild(0).gameObject.SetActive(false);
        }

        // Stop, then start, so only one countdown runs for the newly shown list.
        StopCoroutine("UpdateRankingRoutine");
        StartCoroutine("UpdateRankingRoutine");
    }

    /// <summary>
    /// Example: weekly times 50, 70, 90 and a new daily 60 give an insert at index 1. If that
    /// player already had 90, the 90 row is removed first, and the result is 50, 60, 70.
    /// </summary>
    public void MergeRankings(RankingCombination fromData, RankingCombination toData)
    {
        int addedItems = 0;

        // Each daily row goes in ahead of the first weekly row that is slower. A player already listed is replaced only
        // when the daily time beats the weekly one.
        for (int i = 0; i < fromData.rankings.Count; i++)
        {
            RankingItemData fromRow = fromData.rankings[i];           
            RankingItemData found = toData.rankings.Find(r => r.score > fromRow.score);

            if (found != null)
            {
                // The index is taken before any older entry for the same player is removed: that
                // entry is the slower row found or lies after it, so the index stays right.
                int insertIndex = toData.rankings.IndexOf(found);

                if (toData.rankings.Exists(r => r.id == fromRow.id))
                {
                    RankingItemData foundPlayerData = toData.rankings.Find(r => r.id == fromRow.id);

                    if (foundPlayerData.score > fromRow.score)
                    {
                        if (logEnabled)
                            Debug.Log(string.Format("El player {0} con tiempo {1} HA mejorado su marca ", fromRow.playerName, fromRow.time));
                        
                        toData.rankings.Remove(foundPlayerData);
                    }else
                    {
                        if (logEnabled)
                            Debug.Log(string.Format("El player {0} con tiempo {1} NO ha mejorado su marca ", fromRow.playerName, fromRow.time));
                        continue;
                    }
                }
                else
                {
                    // Only new players count here. Replacing an existing player keeps the length,
                    // so trimming is needed only when this count is above zero.
                    addedItems++;
                }

                if(logEnabled)
                    Debug.Log("Insertar nuevo ranking con ID" + fromRow.id.ToString() + " en posicion " + insertIndex.ToString());

                toData.rankings.Insert(insertIndex, new RankingItemData(insertIndex, fromRow.id, fromRow.code, fromRow.playerName, fromRow.days, fromRow.time, fromRow.score));
            }
            else
            {
                // A row slower than every weekly row is appended only for a new player, and only
                // while fewer than maxRankingAmount rows exist.
                if (!toData.rankings.Exists(r => r.id == fromRow.id) && toData.rankings.Count < maxRankingAmount)
                {
                    toData.rankings.Add(new RankingItemData(toData.rankings.Count, fromRow.id, fromRow.code, fromRow.playerName, fromRow.days, fromRow.time, fromRow.score));
                }
            }
        }

        if (addedItems > 0)
        {
            if (logEnabled)
                Debug.Log("Eliminar " + addedItems + " records");

            // This trims the rows pushed past the 100 kept.
            if (toData.rankings.Count > maxRankingAmount) toData.rankings.RemoveRange(maxRankingAmount, toData.rankings.Count - maxRankingAmount);
            // OnUpdateData keeps the same list and restamps its load time, which restarts the
            // weekly refresh countdown.
            toData.OnUpdateData(toData.rankings);
        }

        // Renumbered because inserted rows took their index as position, and indices count from 0.
        for (int i = 0; i < toData.rankings.Count; i++) toData.rankings[i].position = i + 1;

        // The rows shown come from currentCombination, so the merged weekly rows appear once the
        // weekly option is selected.
        RefreshRankingsUI();
    }

    public void RefreshRankingsUI()
    {
        for (int i = 0; i < rankingItems.Count; i++)
        {
            // Example: 3 rows and 10 items fill items 0 to 2 and hide items 3 to 9.
            if (currentCombination.rankings.Count - 1 >= i)
            {
                RankingItemData row = currentCombination.rankings[i];

                rankingItems[i].gameObject.SetActive(true);
                
                rankingItems[i].Configure(row);
            }
            else
            {
                rankingItems[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Each instance receives its index through Initialize before it is parented.
    /// </summary>
    public GameObject GetRankingItemInstance(int position)
    {
        GameObject item = Instantiate(rankingItemPrefab);
        item.GetComponent<RankingItemBehaviour>().Initialize(position);
        return item;
    }

    /// <summary>
    /// Branches on the exact runtime type, so a subclass of an option button matches no branch.
    /// Picking the value already selected does nothing: no sound and no reload.
    /// </summary>
    public void OnSelectOption(RankingOptionButton btn)
    {
        if(btn.GetType() == typeof(TimeOptionButton))
        {
            if(((TimeOptionButton)btn).timeType != ((TimeOptionButton)selectedTimeButton).timeType)
            {
                MasterAudio.PlaySound("button");

                if (selectedTimeButton != null)
                    selectedTimeButton.UnselectButton();

                selectedTimeButton = btn;
                selectedTimeButton.SelectButton();

                UpdateRankingData();
            }
        }
        else if(btn.GetType() == typeof(EscapeOptionButton))
        {
            if(((EscapeOptionButton)btn).escapeType != ((EscapeOptionButton)selectedEscButton).escapeType)
            {
                MasterAudio.PlaySound("button");

                if (selectedEscButton != null)
                    selectedEscButton.UnselectButton();

                selectedEscButton = btn;
                selectedEscButton.SelectButton();

                UpdateRankingData();
            }
        }
        else if(btn.GetType() == typeof(DifficultyOptionButton))
        {
            if(((DifficultyOptionButton)btn).difficulty != ((DifficultyOptionButton)selectedDiffButton).difficulty)
            {
                MasterAudio.PlaySound("button");

                selectedDiffButton.UnselectButton();
                selectedDiffButton = btn;
                selectedDiffButton.SelectButton();

                UpdateRankingData();
            }
        }
        else if (btn.GetType() == typeof(LocalizationOptionButton))
        {
            if (((LocalizationOptionButton)btn).locType != ((LocalizationOptionButton)selectedLocalizationButton).locType)
            {
                MasterAudio.PlaySound("button");

                selectedLocalizationButton.UnselectButton();
                selectedLocalizationButton = btn;
                selectedLocalizationButton.SelectButton();

                UpdateRankingData();
            }
        }
    }

    /// <summary>
    /// Checked every frame against the list's load time. It ends once the refresh button shows, and
    /// RefreshRanking hides the button again.
    /// </summary>
    public IEnumerator UpdateRankingRoutine()
    {
        while (true)
        {
            TimeSpan timeDif = UnbiasedTime.Instance.Now() - currentCombination.lastLoadedTime;
            
            // A daily list offers refresh after a full minute and a weekly one after six.
            if (currentCombination.time == TimeOption.DAILY && timeDif.TotalMinutes >= 1)
            {
                //Diario
                refreshRankingButton.SetActive(true);
                
                yield break;
            }
            else if(currentCombination.time == TimeOption.WEEKLY && timeDif.TotalMinutes >= 6)
            {
                //Semanal
                refreshRankingButton.SetActive(true);
                
                yield break;
            }

            yield return null; 
        }
    }

    public GameObject refreshRankingButton;

    /// <summary>
    /// Always fetches, even when a cached list exists; the reply replaces that list's rows.
    /// </summary>
    public void RefreshRanking()
    {
        string timeSelected = "daily";
        if (currentTimeOption == TimeOption.WEEKLY)
            timeSelected = "weekly";

        refreshRankingButton.SetActive(false);

        loadingPanel.SetActive(true);
        ServerManager.instance.GetScores(currentDifficultyOption, currentEscapeOption, currentLocalization, timeSelected);
    }

    /// <summary>
    /// The own-row view is first filled from preferences with its position hidden. OnGetRankings
    /// shows the position once the player is found in the list.
    /// </summary>
    public void UpdateRankingData()
    {
        bool rankingExists = RankingCombinationExists();

        if (PlayerPrefs.HasKey("ranking_" + ((int)currentDifficultyOption).ToString() + "_" + ((int)currentEscapeOption).ToString()))
        {
            ownRankingItem.SetActive(true);
            noRankingAvailable.SetActive(false);

            ownRankingItem.transform.GetChild(0).gameObject.SetActive(false);
            // Shows the text "NULL" when no name was saved.
            ownRankingItem.transform.GetChild(1).GetComponent<Text>().text = PlayerPrefs.GetString("rankingName", "NULL");
            ownRankingItem.transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = GetFormatedFloat(PlayerPrefs.GetFloat("ranking_" + ((int)currentDifficultyOption).ToString() + "_" + ((int)currentEscapeOption).ToString()));
        }
        else
        {
            ownRankingItem.SetActive(false);
            noRankingAvailable.SetActive(true);
        }

        // A cached entry with rows is shown directly. Otherwise the loading panel stays up until
        // OnGetRankingsFromServer or OnFailedGetRankingsFromServer hides it.
        if (rankingExists)
        {
            if (noConnectionErrorPanel.activeSelf)
                noConnectionErrorPanel.SetActive(false);


            OnGetRankings();
        }
        else
        {
            string timeSelected = "daily";
            if (currentTimeOption == TimeOption.WEEKLY)
                timeSelected = "weekly";

            loadingPanel.SetActive(true);
            ServerManager.instance.GetScores(currentDifficultyOption, currentEscapeOption, currentLocalization, timeSelected);
        }


    }

    /// <summary>
    /// An entry emptied by a failed fetch does not count.
    /// </summary>
    public bool RankingCombinationExists()
    {
        return rankings.Exists(r => r.difficulty == currentDifficultyOption && r.escapeType == currentEscapeOption && r.time == currentTimeOption && r.localization == currentLocalization && r.rankings.Count > 0);
    }

    [ContextMenu("SendRecord")]
    public void SendRecord()
    {
    }
}

/// <summary>
/// One cached list for a key of difficulty, time period, escape type and region, with the moment it
/// was loaded. lastRecordUpdated marks that the player's saved record has been merged in.
/// </summary>
[Serializable]
public class RankingCombination
{
    public List<RankingItemData> rankings;
    public DateTime lastLoadedTime;
    public Difficulty difficulty;
    public TimeOption time;
    public EscapeOption escapeType;
    public LocalizationOption localization;
    public bool lastRecordUpdated;

    public RankingCombination(Difficulty d, TimeOption t, EscapeOption esc, LocalizationOption loc, List<RankingItemData> rns)
    {
        difficulty = d;
        time = t;
        escapeType = esc;
        localization = loc;
        rankings = rns;
        lastLoadedTime = UnbiasedTime.Instance.Now();
    }

    /// <summary>
    /// Keeps the given list itself and stamps the load time, which UpdateRankingRoutine measures
    /// from.
    /// </summary>
    public void OnUpdateData(List<RankingItemData> rns)
    {
        rankings = rns;
        lastLoadedTime = UnbiasedTime.Instance.Now();
    }
}

/// <summary>
/// One leaderboard row. score is the run time in seconds (lower ranks higher), time is its
/// formatted text, code is a country code (lowercased when parsed), and position counts from 1 once
/// renumbered.
/// </summary>
[Serializable]
public class RankingItemData
{
    public int position;
    public int id;
    public string playerName;
    public int days;
    public string time;
    public string code;
    public float score;

    public RankingItemData(int p, int i, string c, string pName, int d, string t, float sc)
    {
        position = p;
        id = i;
        playerName = pName;
        days = d;
        time = t;
        code = c;
        score = sc;
    }

    /// <summary>
    /// Changes every field except position and id.
    /// </summary>
    public void UpdateData(string c, string pName, int d, string t, float sc)
    {
        playerName = pName;
        days = d;
        time = t;
        code = c;
        score = sc;
    }

    public override string ToString()
    {
        return string.Format("Position = {0}, Country = {1}, ID = {2}, Playername = {3}, Score = {4}", position, code, id, playerName, score);
    }
}

/// <summary>
/// Base for the four option button types. A click hands the button to the manager, which checks its
/// exact type and switches the highlight through SelectButton and UnselectButton.
/// </summary>
public class RankingOptionButton : MonoBehaviour
{
    public TextMeshProUGUI highlightText;

    public virtual void OnClickButton()
    {
        RankingManager.instance.OnSelectOption(this);
    }

    public virtual void UnselectButton()
    {
        highlightText.color = Color.white;
        // Selection shows through the text color (yellow or white) and through the button's Image
        // being enabled, so each button needs an Image component.
        GetComponent<Image>().enabled = false;
    }

    public virtual void SelectButton()
    {
        highlightText.color = Color.yellow;
        GetComponent<Image>().enabled = true;
    }
}
