/*
 * Runs record mode against a local RankingServer, posting scores over HTTP and checking how
 * RankingManager and ServerManager fetch, sort, cache and show them. The constructor wires the
 * manager's panels, rows and option buttons by hand and sets record mode, difficulty 3 and country
 * ES. Dispose stops the server and resets the global flags, so later tests do not run in record
 * mode. Until steps zero-length frames with short sleeps, so the server's replies arrive without
 * moving the game clock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Record mode and the online rankings, against the ranking server stand-in on a free loopback port.
/// </summary>
public class RankingTests : IDisposable
{
    /// <summary>
    /// Port 0 lets the server take any free port; sm.serverURL is then built from server.port.
    /// </summary>
    RankingServer server = new RankingServer(0);
    RankingManager rm;
    ServerManager sm;
    RankingEnterNameWindow nameWindow;
    TimeOptionButton daily, weekly;

    public RankingTests()
    {
        Scene.Begin();
        Scene.AddPlayer();
        VariablesGlobales.recordMode = true;
        VariablesGlobales.recordSent = false;
        VariablesGlobales.difficultyMode = 3;
        PlayerPrefs.SetString("countryCode", "ES");
        Scene.Add<AdsManager>("Ads");
        Scene.Add<CinematicsManager>("Cinematics").finishScreen = Scene.Add("Finish");
        sm = Scene.Add<ServerManager>("Server");
        sm.serverURL = "http://127.0.0.1:" + server.port;
        rm = Scene.Add<RankingManager>("Rankings");
        rm.localRankingHighlightColor = Color.yellow;
        // Each panel field is looked up by name through reflection and given an inactive object.
        // RankingManager must therefore have public fields with exactly these names.
        foreach (string panel in new[] { "window", "loadingPanel", "noConnectionRefreshButton", "noConnectionErrorPanel", "noRankingAvailable", "refreshRankingButton" })
            typeof(RankingManager).GetField(panel).SetValue(rm, Off(panel));
        nameWindow = Scene.Add<RankingEnterNameWindow>("EnterName");
        nameWindow.gameObject.SetActive(false);
        rm.enterNameWindow = nameWindow.gameObject;
        nameWindow.nameInput = Scene.Add<InputField>("Input", default, nameWindow.transform);
        nameWindow.errorText = Scene.Add("Error", default, nameWindow.transform);
        // GenerateRankingItems runs only after the row template and the scroll are set, and it
        // fills rankingItems, which Shown reads.
        rm.ownRankingItem = Row().gameObject;
        rm.rankingItemPrefab = Row().gameObject;
        rm.rankingScroll = Scene.Add("Scroll").transform;
        rm.GenerateRankingItems();
        // The selected options are ghost difficulty, laundry car escape, daily time and a
        // localization button. Weekly is kept so the tests can switch to it.
        rm.selectedDiffButton = Btn<DifficultyOptionButton>();
        ((DifficultyOptionButton)rm.selectedDiffButton).difficulty = Difficulty.GHOST;
        rm.selectedEscButton = Btn<EscapeOptionButton>();
        ((EscapeOptionButton)rm.selectedEscButton).escapeType = EscapeOption.LAUNDRYCAR;
        rm.selectedTimeButton = daily = Btn<TimeOptionButton>();
        weekly = Btn<TimeOptionButton>();
        weekly.timeType = TimeOption.WEEKLY;
        rm.selectedLocalizationButton = Btn<LocalizationOptionButton>();
    }

    public void Dispose()
    {
        server.Stop();
        VariablesGlobales.recordMode = false;
        VariablesGlobales.difficultyMode = 0;
    }

    static GameObject Off(string name)
    {
        GameObject go = Scene.Add(name);
        go.SetActive(false);
        return go;
    }

    static RankingItemBehaviour Row()
    {
        var r = Scene.Add<RankingItemBehaviour>("Row");
        r.positionTxt = Scene.Add<TextMeshProUGUI>("Position", default, r.transform);
        r.nameTxt = Scene.Add<Text>("Name", default, r.transform);
        r.timeTxt = Scene.Add<TextMeshProUGUI>("Time", default, r.transform);
        r.flagImg = Scene.Add<RawImage>("Flag", default, r.transform);
        return r;
    }

    /// <summary>
    /// Each option button gets an Image and a highlight text.
    /// </summary>
    static T Btn<T>() where T : RankingOptionButton
    {
        T b = Scene.Add<T>("Option");
        b.gameObject.AddComponent<Image>();
        b.highlightText = b.gameObject.AddComponent<TextMeshProUGUI>();
        return b;
    }

    /// <summary>Runs frames that take no game time until the server has answered.</summary>
    static void Until(Func<bool> done)
    {
        var watch = Stopwatch.StartNew();
        // Gives up after 5 s of wall time and then fails on the assert.
        while (!done() && watch.ElapsedMilliseconds < 5000)
        {
            Engine.Step(0);
            Thread.Sleep(2);
        }
        Assert.True(done());
    }

    void Post(string name, float time, int id = 0)
    {
        // The time is formatted with the invariant culture, so 15.05 is always sent with a dot.
        var form = new Dictionary<string, string> { { "i", id.ToString() }, { "n", name }, { "p", "" }, { "d", "3" }, { "e", "1" }, { "l", time.ToString(CultureInfo.InvariantCulture) } };
        using (var client = new HttpClient())
            client.PostAsync(sm.serverURL + "/score", new FormUrlEncodedContent(form)).Result.EnsureSuccessStatusCode();
    }

    /// <summary>
    /// Clicks a time option and waits until the loading panel hides.
    /// </summary>
    void Fetched(TimeOptionButton option)
    {
        option.OnClickButton();
        Until(() => !rm.loadingPanel.activeSelf);
    }

    string[] Shown()
    {
        // Only active rows count, each as its name and time text, for example "Bob 00:20.000".
        return rm.rankingItems.Where(r => r.gameObject.activeSelf).Select(r => r.nameTxt.text + " " + r.timeTxt.text).ToArray();
    }

    [Fact]
    public void ARecordRunIsTimedSentAndRanked()
    {
        // Bob's 20 s is on the server before the game starts, so Ana's run should rank ahead of
        // it.
        Post("Bob", 20);
        Scene.Start();
        Until(() => sm.isLastVersion);

        Scene.Run(10);
        // The timer holds while paused. Ten seconds, three paused, five more and one 0.05 s step
        // give about 15.05.
        Scene.ui.OnPauseButton();
        string held = Scene.ui.recordModeTimerTxt.text;
        Scene.Run(3);
        Assert.Equal(held, Scene.ui.recordModeTimerTxt.text);
        Scene.ui.OnResumeButton();
        Scene.Run(5);
        Engine.Step(0.05f);
        Assert.Matches(@"^00:15\.0[45]\d$", Scene.ui.recordModeTimerTxt.text);
        // After the finish, the time message reads 00:15.0. Sending with an empty name stores no
        // rankingName, while "Ana" sends the record.
        CinematicsManager.instance.ShowFinish();
        Scene.Run(5.1f);

        Assert.StartsWith("You left the school in 00:15.0", Scene.ui.schoolLeftTimeMessage.GetComponent<TextMeshProUGUI>().text);
        Assert.True(nameWindow.gameObject.activeSelf);
        nameWindow.OnSendButton();
        Assert.False(PlayerPrefs.HasKey("rankingName"));
        nameWindow.nameInput.text = "Ana";
        nameWindow.OnSendButton();
        Until(() => VariablesGlobales.recordSent);
        Assert.False(nameWindow.gameObject.activeSelf);
        // The best time is stored locally as 15.05, and the server's reply sets playerID to 2.
        Assert.Equal(15.05f, PlayerPrefs.GetFloat("ranking_3_1"), 2);
        Assert.Equal(2, sm.playerID);

        rm.ShowWindow();
        // The wait also covers both flags. Ana's row comes first in yellow, Bob's is white, and
        // the own-place item shows position 1.
        Until(() => !rm.loadingPanel.activeSelf && sm.flags.Count == 2);
        string[] shown = Shown();
        Assert.Equal(2, shown.Length);
        Assert.StartsWith("Ana 00:15.0", shown[0]);
        Assert.Equal("Bob 00:20.000", shown[1]);
        Assert.Equal(Color.yellow, rm.rankingItems[0].nameTxt.color);
        Assert.Equal(Color.white, rm.rankingItems[1].nameTxt.color);
        Assert.Equal("1", rm.ownRankingItem.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text);
        Assert.NotNull(rm.rankingItems[1].flagImg.texture);

        // Switching to weekly fetches again and still shows the same two rows, with two flags.
        Fetched(weekly);
        Assert.Equal(TimeOption.WEEKLY, rm.currentCombination.time);
        Assert.Equal(2, rm.rankings.Count);
        Assert.Equal(2, Shown().Length);
        Assert.Equal(2, sm.flags.Count);
    }

    [Fact]
    public void WithTheServerDownTheWindowOffersARetry()
    {
        Scene.Start();
        // The server stops before the window opens, so the fetch fails. The retry button appears
        // only after a further second.
        server.Stop();
        rm.ShowWindow();
        Until(() => rm.noConnectionErrorPanel.activeSelf);
        Assert.False(rm.noConnectionRefreshButton.activeSelf);
        Assert.False(rm.loadingPanel.activeSelf);
        Scene.Run(1);
        Assert.True(rm.noConnectionRefreshButton.activeSelf);
    }

    [Fact]
    public void TodaysRowsFoldIntoTheCachedWeeklyList()
    {
        Post("A", 10);
        Post("B", 20);
        // Weekly is fetched first with A and B. Then C, D, E and B's better 15 under id 2 are
        // posted, and daily is fetched. Once the server stops, clicking weekly shows at once, with
        // no loading, the cached list merged with today's rows: B appears once at 15, positions
        // are renumbered 1 to 5, and B's own place is 4.
        rm.selectedTimeButton = weekly;
        Scene.Start();
        rm.rankingName = "B";
        sm.playerID = 2;
        rm.ShowWindow();
        Until(() => !rm.loadingPanel.activeSelf);
        Post("C", 5);
        Post("D", 6);
        Post("E", 30);
        Post("B", 15, 2);
        Fetched(daily);
        server.Stop();

        weekly.OnClickButton();
        Assert.False(rm.loadingPanel.activeSelf);
        Assert.Equal(new[] { "C 00:05.000", "D 00:06.000", "A 00:10.000", "B 00:15.000", "E 00:30.000" }, Shown());
        Assert.Equal("4", rm.ownRankingItem.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text);
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, rm.currentCombination.rankings.Select(r => r.position));
    }
}
