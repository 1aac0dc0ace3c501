/*
 * Tests Timer, PlayerTableController, PlayerData and BotController on objects built in code,
 * advancing time with Engine.Run and Engine.Step. Where a component needs references, it is added
 * to an inactive object and wired up before SetActive(true), so those fields are already set when
 * its activation callbacks run. Engine.Reset clears the scene between the phases of a single test.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// First-commit components on small objects, driven by the engine's frame loop.
/// </summary>
public class ComponentTests : EngineTest
{
    [Fact]
    public void TimerCountsDownItsTextAndRaisesTimeEndAtZero()
    {
        GameObject go = Inactive("Timer");
        Timer timer = go.AddComponent<Timer>();
        timer.timerText = Label("TimerText", go.transform);
        timer.startTime = 61;
        go.SetActive(true);
        bool ended = false;
        timer.TimeEnd += () => ended = true;

        timer.StartTimer();
        // With 61 seconds the text reads minutes and two-digit seconds: 61 gives "1:01" and 60
        // gives "1:00".
        Assert.Equal("1:01", timer.timerText.text);
        Engine.Run(1);
        Assert.Equal("1:00", timer.timerText.text);
        Engine.Run(59);
        Assert.Equal("0:01", timer.timerText.text);
        Assert.False(ended);
        Engine.Run(1);
        Assert.True(ended);
        // At zero TimeEnd is raised, but the text keeps its last value, "0:01", and never shows
        // "0:00".
        Assert.Equal("0:01", timer.timerText.text);
    }

    static PlayerTableController Table(int rows)
    {
        GameObject go = Inactive("Table");
        PlayerTableController table = go.AddComponent<PlayerTableController>();
        // Row i belongs to player i, and each row is a UI child of the table holding a Name label
        // and then a Weight label.
        table.playerRows = Enumerable.Range(0, rows).Select(i =>
        {
            var row = new GameObject("Row" + i, typeof(RectTransform));
            row.transform.SetParent(go.transform);
            Label("Name", row.transform);
            Label("Weight", row.transform);
            return row;
        }).ToArray();
        go.SetActive(true);
        return table;
    }

    [Fact]
    public void TableRanksRowsByWeightWithTiesSharingAPlaceAndTrimsTheWeightText()
    {
        PlayerTableController table = Table(3);

        table.AddPlayerWeight(2, 12.3456f);
        // 12.3456 is shown with one decimal as "12.3", and the leading row moves to the table's
        // first child.
        Assert.Equal("12.3", table.playerFishWeightTexts[2].text);
        Assert.Same(table.playerRows[2].transform, table.transform.GetChild(0));
        Assert.Equal(2, table.GetCurrentPlayerPlace(0));

        table.AddPlayerWeight(0, 5f);
        table.AddPlayerWeight(1, 5f);
        // Whole weights are shown without decimals, so 5 becomes "5".
        Assert.Equal("5", table.playerFishWeightTexts[0].text);
        Assert.Equal(2, table.GetCurrentPlayerPlace(0));
        // Equal weights share a place: players 0 and 1 both have 5 and are both second, behind
        // player 2 with 12.3.
        Assert.Equal(2, table.GetCurrentPlayerPlace(1));
        Assert.Equal(1, table.GetCurrentPlayerPlace(2));

        table.AddPlayerWeight(1, 10f);
        Assert.Equal(3, table.GetCurrentPlayerPlace(0));
        // Weights add up: player 1 goes from 5 to 15, passing player 2's 12.3. The rows are
        // reordered to 15, 12.3, 5, which puts player 0 third.
        Assert.Equal(new[] { "Row1", "Row2", "Row0" }, Enumerable.Range(0, 3).Select(i => table.transform.GetChild(i).name));
    }

    static PlayerData NewPlayerData()
    {
        new GameObject("PlayerData").AddComponent<PlayerData>();
        // The component is expected to set the static instance as soon as it is added, so the new
        // object's data is read through PlayerData.instance.
        return PlayerData.instance;
    }

    [Fact]
    public void PlayerDataStartsANewPlayerWithDefaultsAndADebugBuildWithEverythingOpen()
    {
        PlayerData data = NewPlayerData();
        Assert.Equal(0, data.gold);
        Assert.Equal(0, data.maxLevel);
        Assert.False(data.tutorialShow);
        Assert.True(data.rods[0].bought);
        Assert.False(data.rods[1].bought);

        Engine.Reset();
        // Set after Reset, so only the second PlayerData sees a debug build.
        Debug.isDebugBuild = true;
        data = NewPlayerData();
        Assert.Equal(100000000, data.gold);
        Assert.Equal(data.countLevels, data.maxLevel);
    }

    [Fact]
    public void PlayerDataSavesToPlayerPrefsAndLoadsAfterARestart()
    {
        PlayerData data = NewPlayerData();
        data.gold = 1234;
        data.maxLevel = 3;
        data.selectedRodId = 2;
        data.rods[2].bought = true;
        data.hooks[1].bought = true;
        data.SetTutorialShownAndSave();
        data.SaveData();

        Engine.Reset();
        // Setting the path drops the cached values, so the new PlayerData reads what SaveData
        // wrote to that file.
        PlayerPrefs.path = prefsPath;
        data = NewPlayerData();
        Assert.Equal(1234, data.gold);
        Assert.Equal(3, data.maxLevel);
        Assert.Equal(2, data.selectedRodId);
        Assert.True(data.rods[2].bought);
        Assert.True(data.hooks[1].bought);
        // A line that was never bought stays unbought after the reload.
        Assert.False(data.lines[1].bought);
        Assert.True(data.tutorialShow);

        // A second PlayerData, as in a reloaded menu, leaves the first in use.
        new GameObject("PlayerData").AddComponent<PlayerData>();
        Engine.Step(0.02f);
        Assert.Same(data, PlayerData.instance);
        // After one frame only the first PlayerData's object remains, so the duplicate's object is
        // removed.
        Assert.Single(Engine.Objects, o => o.name == "PlayerData");
    }

    static float[] BotWeights(int level)
    {
        Engine.Reset();
        // A fixed seed makes both calls draw the same random numbers, so the two levels can be
        // compared fairly.
        UnityEngine.Random.InitState(3);
        new GameObject("FishData").AddComponent<FishData>();
        PlayerTableController table = Table(5);
        BotController bots = new GameObject("Bots").AddComponent<BotController>();
        bots.playerTable = table;
        bots.curLevel = level;
        bots.countLevels = 30;
        bots.StartBots();
        // Row 0 is the player's own and gets no catches; rows 1 to 4 get sixty seconds of bot
        // catches.
        Engine.Run(60);
        return table.playerFishWeightTexts.Select(t => float.Parse(t.text)).ToArray();
    }

    [Fact]
    public void BotsAddCatchesToTheirOwnRowsAndCatchMoreOnLaterMissions()
    {
        float[] first = BotWeights(0), last = BotWeights(29);

        Assert.Equal(0, first[0]);
        Assert.Equal(0, last[0]);
        Assert.All(first.Skip(1), w => Assert.InRange(w, 0.5f, 12f));
        // On level 29 of 30 the bots together must catch more than three times what they catch on
        // level 0.
        Assert.True(last.Skip(1).Sum() > 3 * first.Skip(1).Sum());
    }
}
