/*
 * Drives the menu scene: mission buttons open up to the saved max level, a mission passes through
 * the loading scene into a competition, free fishing uses the free table, the shop pages by arrows
 * and swipes, and ad gold buys a rod. Saved data is changed through PlayerData.instance and read
 * back by restarting the host on the same prefs file, so a restart shows what the save keeps.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The menu scene: missions, the shop, the rewarded ad and the way into a game.
/// </summary>
public class MenuTests : SceneTest
{
    static Button ButtonOf(string name) => Host.Find(name).GetComponent<Button>();

    [Fact]
    public void MissionsOpenUpToTheSavedMaxLevel()
    {
        // An open mission hides its lock image; a locked mission hides its number.
        Assert.True(ButtonOf("Mission1").interactable);
        Assert.False(ButtonOf("Mission1").transform.FindChild("Lock").GetComponent<Image>().enabled);
        Assert.False(ButtonOf("Mission2").interactable);
        Assert.False(ButtonOf("Mission2").transform.FindChild("Number").GetComponent<Text>().enabled);

        Data.maxLevel = 3;
        Data.SaveData();
        Host.Start(prefsPath);
        // With a saved maxLevel of 3, missions up to Mission4 open and Mission5 stays locked.
        Assert.True(ButtonOf("Mission4").interactable);
        Assert.False(ButtonOf("Mission5").interactable);
    }

    [Fact]
    public void AMissionLoadsThroughTheLoadingSceneIntoACompetition()
    {
        Click("Mission1");
        // One frame after the click, the loading scene is active; the next frame is expected to
        // reset the progress slider and reach the game.
        Engine.Step(Host.FrameStep);
        Assert.Equal("loading", Engine.sceneName);
        Slider progress = Host.Find("LoadingSlider").GetComponent<Slider>();
        progress.value = 0.5f;
        Engine.Step(Host.FrameStep);
        Assert.Equal(0, progress.value);
        Assert.Equal("game", Engine.sceneName);
        Host.Wait(0.04f);
        Assert.Equal(0, Data.selectedLevelId);
        Assert.True(Shown("CompetitionTable"));
        Assert.False(Shown("FreeTable"));
        Assert.Equal("You", TextOf("CompetitionTableName1"));
        Assert.Equal("3:00", TextOf("TimerText"));

        while (Shown("TutorialNext"))
            Click("TutorialNext");
        // After 26 seconds the player's row stays 0 while each other row has a nonzero weight.
        Host.Wait(26);
        Assert.Equal("0", TextOf("CompetitionTableWeight1"));
        Assert.All(Game.playerTableCompetition.playerFishWeightTexts.Skip(1), t => Assert.NotEqual("0", t.text));
    }

    [Fact]
    public void FreeFishingStartsWithTheFreeTableAndNoTimer()
    {
        Play("FreeFishing");
        // Free fishing uses level id -1.
        Assert.Equal(-1, Data.selectedLevelId);
        Assert.True(Game.isFreeFishing);
        Assert.True(Shown("FreeTable"));
        Assert.False(Shown("CompetitionTable"));
        Assert.False(Shown("TimerText"));
    }

    [Fact]
    public void TheShopPagesByArrowsAndSwipesAndShowsEachCategorysTable()
    {
        Click("Shop");
        Engine.Step(Host.FrameStep);
        Assert.Equal("Fishing Rod", TextOf("ItemName"));
        Assert.Equal("Choosed", TextOf("Cost"));
        // The first rod is the one already chosen, with its chance and weight table shown.
        Assert.Equal("55%", TextOf("Chance1"));
        Assert.Equal("200 lbs", TextOf("Weight10"));

        Click("Right");
        Assert.Equal("Forager MKI", TextOf("ItemName"));
        Assert.Equal("10%", TextOf("Chance4"));
        // A drag from right to left pages forward like the Right arrow; the opposite drag pages
        // back.
        Host.Drag(400, 300, 100, 300);
        Assert.Equal("Fishmonger XL", TextOf("ItemName"));
        Host.Drag(100, 300, 400, 300);
        Assert.Equal("Forager MKI", TextOf("ItemName"));

        Click("Lines");
        Assert.Equal("Pants rubber", TextOf("ItemName"));
        Assert.Equal("90%", TextOf("Chance3"));

        Click("Bobbers");
        Assert.Equal("Closed", TextOf("Cost"));
        Assert.True(Shown("LockItem"));
        Assert.False(Shown("Statistic"));
        Assert.False(Shown("Buy"));
        // The bobbers category is locked, so its shop hides the stats and Buy and disables paging.
        Assert.False(ButtonOf("Right").interactable);

        Click("Switch");
        Assert.Equal("Fishing Rod", TextOf("ItemName"));
        Click("Switch");
        Assert.Equal("Closed", TextOf("Cost"));
        // A locked category pages nothing by swipe, as its disabled arrows do, and Home closes it.
        NoException(() =>
        {
            Host.Drag(400, 300, 100, 300);
            Assert.Equal("Closed", TextOf("Cost"));
            Click("Home");
        });
        Assert.False(Shown("ShopPanel"));
    }

    [Fact]
    public void AdGoldBuysARodThatTheNextGameUsesAndTheSaveKeeps()
    {
        for (int i = 0; i < 6; i++)
            Click("Earn");
        // Six Earn clicks give 600 gold, 100 each, short of the 700 rod.
        Assert.Equal(600, Data.gold);
        Click("Shop");
        Click("Right");
        Assert.Equal("700", TextOf("Cost"));
        Assert.False(ButtonOf("Buy").interactable);

        Click("Earn");
        // After a seventh Earn, paging away and back refreshes the page so that Buy reflects the
        // new gold.
        Click("Left");
        Click("Right");
        Click("Buy");
        Assert.Equal(0, Data.gold);
        Assert.Equal("Choose", TextOf("Cost"));
        // A second Buy click on a bought rod chooses it.
        Click("Buy");
        Assert.Equal("Choosed", TextOf("Cost"));
        Assert.Equal(1, Data.selectedRodId);

        Click("Home");
        Play();
        // The next game uses the chosen rod, which allows fish up to level 3.
        Assert.Same(Game.rods[1], Game.player.rod);
        Assert.Equal(3, Game.player.maxFishLevel);

        Engine.Quit();
        // Quitting and restarting on the same prefs file checks that the choice and the purchase
        // were saved.
        Host.Start(prefsPath);
        Assert.Equal(1, Data.selectedRodId);
        Assert.True(Data.rods[1].bought);
    }

    [Fact]
    public void ARewardedAdPaysOneHundredAfterAReturnFromAGame()
    {
        Play();
        Click("Pause");
        Click("Home");
        Host.Wait(0.06f);
        Click("Earn");
        // Earn must still pay 100 after a game has been played and left through Home.
        Assert.Equal(100, Data.gold);
    }
}
