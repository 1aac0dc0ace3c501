/*
 * Drives the game scene the way a player would, through the SceneTest helpers: Play opens a
 * mission through the loading scene and closes the tutorial, Cast stops the slider at its middle,
 * WaitForBite steps frames until GameController reports a bite, and Reel keeps the tension up and
 * answers swipe prompts. The tests read and change shared singletons (GameController.instance,
 * PlayerData.instance and the FishData chance tables) in place, so each relies on EngineTest
 * giving it a fresh engine, an empty prefs file and seed 7. EndCompetition ends a competition
 * early with chosen weights so that places, rewards and unlocks can be checked.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game scene: aim, cast, bite, tension, swipes and the catch.
/// </summary>
public class GameTests : SceneTest
{
    [Fact]
    public void TheTutorialPausesTheGameUntilItsPagesAreClosed()
    {
        // Clicks the mission directly instead of calling Play, because Play would close the
        // tutorial pages before they could be checked.
        Click("Mission1");
        Host.Wait(0.06f);
        Assert.True(Shown("TutorialPage1"));
        Assert.Equal(0, Time.timeScale);
        Click("TutorialNext");
        Assert.True(Shown("TutorialPage2"));
        Click("TutorialNext");
        // Three TutorialNext clicks in all are expected to pass the last page and close the panel.
        Click("TutorialNext");
        Assert.False(Shown("TutorialPanel"));
        Assert.Equal(1, Time.timeScale);
        Assert.True(Data.tutorialShow);
    }

    [Fact]
    public void DraggingTurnsThePlayerAndTheMarkerFollowsTheWater()
    {
        Play();
        Transform marker = Host.Find("Marker").transform;
        Assert.InRange(marker.position.z, 8, 10);

        // A drag of 900 pixels is expected to turn the player by half a turn, so the marker moves
        // from in front (z 8 to 10) to behind (z -10 to -8) and stays on the water at y -1.
        Host.Drag(100, 300, 1000, 300);
        Assert.Equal(180, Game.player.transform.eulerAngles.y, 1);
        Assert.InRange(marker.position.z, -10, -8);
        Assert.Equal(-1, marker.position.y, 3);
    }

    [Fact]
    public void APerfectCastLaunchesTheBobberTowardTheMarker()
    {
        Play();
        Vector3 marker = Host.Find("Marker").transform.position;
        Click("FishingButton");
        Assert.True(Shown("CastingSlider"));
        Assert.Equal("Throw", TextOf("FishingButtonText"));
        // Half a second after the first click the slider is at its middle, which Cast treats as on
        // target; Popup6 is expected for that perfect cast.
        Host.Wait(0.5f);
        Click("FishingButton");
        Assert.True(Shown("Popup6"));
        Assert.False(Shown("CastingSlider"));
        Host.Wait(1);

        Assert.True(Game.player.isFishing);
        Assert.False(Game.player.isBobberInRod);
        Assert.Contains("Fishing", Game.player.anim.triggers);
        Vector3 velocity = Game.player.bobberRigidbody.velocity;
        Vector3 toMarker = marker - Game.player.transform.position;
        // A zero cross product of the flattened vectors only proves they are parallel; the sign
        // check on the next line shows the bobber flies forward and upward rather than away from
        // the marker.
        Assert.Equal(0, Vector3.Cross(new Vector3(velocity.x, 0, velocity.z), new Vector3(toMarker.x, 0, toMarker.z)).magnitude, 3);
        Assert.True(velocity.z > 0 && velocity.y > 0);
    }

    [Fact]
    public void TheCatchLandsAFishWithItsWeightOnTheTableAndReelsInInSlowMotion()
    {
        Play();
        Cast();
        WaitForBite();
        Assert.True(Shown("TensionSlider"));
        Assert.True(Shown("Popup5"));
        var prompts = Reel();

        // A full catch asks for two sideways swipes, in either direction, and ends with SwipeUp.
        Assert.Equal(3, prompts.Count);
        Assert.All(prompts.Take(2), p => Assert.Contains(p, new[] { "SwipeLeft", "SwipeRight" }));
        Assert.Equal("SwipeUp", prompts[2]);
        Assert.True(Shown("Popup1"));
        Assert.True(Shown("FishInfoPanel"));
        // The fish's id is found from its shown name, so the name order here must match the order
        // of FishData's Fishes.
        int id = new[] { "Perch", "Roach", "Bream" }.ToList().IndexOf(TextOf("FishName"));
        Fish fish = FishData.instance.Fishes[id];
        float weight = float.Parse(TextOf("FishWeight").Replace(" lbs", ""));
        // The expected weight is minWeight plus the range divided by the slide tries; the margin
        // grows with the id, e.g. Bream (id 2) allows 0.3 either side, plus 0.01 for the
        // two-decimal text.
        float perfect = (fish.maxWeight - fish.minWeight) / Game.slides.tryCounts;
        Assert.InRange(weight, fish.minWeight + perfect - 0.1f * (id + 1) - 0.01f, fish.minWeight + perfect + 0.1f * (id + 1) + 0.01f);
        Assert.Equal(weight, float.Parse(TextOf("CompetitionTableWeight1")), 0.011f);
        // Child 1 under the bobber anchor is the landed fish's clone; after the reel-in only one
        // child is left.
        Assert.Equal(fish.name + "(Clone)", Game.player.AnchorOnBobber.GetChild(1).name);
        Host.Wait(0.04f);
        var line = Game.player.FishingLine.positions;
        Assert.Equal(0.2f, Vector3.Distance(line[1], line[2]), 3);
        Assert.Equal(0.5f, Time.timeScale);
        Assert.True(Shown("SlowMotionEffect"));

        // 6.1 seconds covers the slow-motion reel-in, after which time runs at full speed and no
        // cast is active.
        Host.Wait(6.1f);
        Assert.True(Game.player.isBobberInRod);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, Game.player.AnchorOnBobber.childCount);
        Assert.False(Game.isCast);
    }

    [Fact]
    public void ADrawOfExactlyOneLandsTheRodsBiggestFish()
    {
        Data.selectedRodId = 1;
        Data.selectedHookId = 1;
        Play();
        Cast();
        WaitForBite();
        // This seed's first value is 1, past the second rod's chances as float sums them.
        Random.InitState(24917099);
        Game.StopFishing(true);
        Assert.True(Shown("Popup1"));
        Assert.Equal("Carp", TextOf("FishName"));
    }

    [Fact]
    public void TensionLeavingTheBandTurnsItRedAndEitherEndLosesTheFish()
    {
        Play();
        Cast();
        WaitForBite();
        Image band = Game.gameMenu.tensionFillZoneImage;
        // A short wait lets the band take its colour while the tension is still inside it.
        Host.Wait(0.1f);
        Assert.Equal(Color.green, band.color);
        // Holding the button without release pushes the tension out of the top of the band; the
        // second round below holds nothing, so it falls out of the bottom.
        Hold(true);
        Host.Wait(0.8f);
        Assert.Equal(Color.red, band.color);
        Host.Wait(1);
        Assert.False(Game.isFishPeck);
        Assert.True(Shown("Popup2"));
        Assert.False(Shown("TensionSlider"));
        Assert.Equal(1, Game.player.AnchorOnBobber.childCount);

        Hold(false);
        Host.Wait(6.1f);
        Cast();
        WaitForBite();
        Host.Wait(3);
        Assert.False(Game.isFishPeck);
        Assert.True(Shown("Popup2"));
    }

    /// <summary>
    /// Drops the height so the bobber's vertical movement does not affect position comparisons.
    /// </summary>
    static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);

    [Fact]
    public void AWrongSwipeAndALateSwipePutTheBobberBackToTheBite()
    {
        Play();
        Cast();
        WaitForBite();
        Vector3 reset = Flat(Game.player.bobberTransform.position);
        // Every prompt is answered with the opposite swipe, and reeling stops once Popup8 shows,
        // so the bobber should be back where the bite happened.
        Reel(prompt => prompt == "SwipeLeft" ? "SwipeRight" : "SwipeLeft", () => Shown("Popup8"));
        Assert.True(Game.isFishPeck);
        Assert.InRange(Vector3.Distance(reset, Flat(Game.player.bobberTransform.position)), 0, 0.001f);

        Host.Wait(1.1f);
        // A null answer lets the prompt run out, which should reset the bobber just as a wrong
        // swipe does.
        Reel(prompt => null, () => Shown("Popup8"));
        Assert.True(Game.isFishPeck);
        Assert.InRange(Vector3.Distance(reset, Flat(Game.player.bobberTransform.position)), 0, 0.001f);
    }

    [Fact]
    public void ALineOrAHookTooWeakForTheFishBreaks()
    {
        Play();
        // Zeroes all ten entries of row 0 of the line chances, so the line breaks (Popup3); later
        // the line row is restored and the hook row is zeroed instead, which should give Popup4.
        for (int i = 0; i < 10; i++)
            FishData.instance.chanceToFishLines[0, i] = 0;
        Cast();
        WaitForBite();
        Reel();
        Assert.True(Shown("Popup3"));
        Assert.False(Shown("Popup1"));
        Assert.Equal("0", TextOf("CompetitionTableWeight1"));
        Assert.Equal(1, Game.player.AnchorOnBobber.childCount);

        // Waits for the bobber to return to the rod before the next cast.
        Host.Wait(6.1f);
        for (int i = 0; i < 10; i++)
        {
            FishData.instance.chanceToFishLines[0, i] = 1;
            FishData.instance.chanceToFishHooks[0, i] = 0;
        }
        Cast();
        WaitForBite();
        Reel();
        Assert.True(Shown("Popup4"));
        Assert.False(Shown("Popup1"));
    }

    /// <summary>
    /// Weight i goes to table row i, row 0 being the player; setting startTime to 1 makes the timer
    /// run out within the 1.1 second wait, and standard output is captured so callers can check the
    /// logged calls.
    /// </summary>
    static string EndCompetition(params float[] weights)
    {
        for (int i = 0; i < weights.Length; i++)
            Game.playerTableCompetition.AddPlayerWeight(i, weights[i]);
        Game.timer.startTime = 1;
        var log = new System.IO.StringWriter();
        System.IO.TextWriter output = System.Console.Out;
        System.Console.SetOut(log);
        Host.Wait(1.1f);
        System.Console.SetOut(output);
        Assert.True(Shown("EndGameUI"));
        Assert.False(Shown("GameUI"));
        Assert.Equal(0, Time.timeScale);
        return log.ToString();
    }

    [Fact]
    public void ATopThreePlaceEarnsItsRewardAndOpensTheNextMission()
    {
        Play();
        // The player's 10 ranks behind 30 and 20, giving place 3 of 5, which is expected to pay
        // 150 and open mission 2 (maxLevel 1).
        string log = EndCompetition(10, 20, 30, 1, 1);
        Assert.Equal("3/5", TextOf("Place"));
        Assert.Equal("150", TextOf("Reward"));
        Assert.Equal(150, Data.gold);
        Assert.Equal(1, Data.maxLevel);
        Assert.True(Shown("NextLevel"));
        Assert.Contains("rate-us", log);
        Assert.Contains("interstitial", log);

        Click("NextLevel");
        Host.Wait(0.06f);
        Assert.Equal(1, Data.selectedLevelId);
        Assert.Equal(1, Time.timeScale);
        Assert.True(Shown("FishingButton"));
    }

    [Fact]
    public void PlacesFourAndFiveEarnTheLastRewardAndLaterMissionsAddTheirBand()
    {
        // The saved maxLevel is reloaded by restarting the host, so Mission8 can be opened.
        Data.maxLevel = 7;
        Data.SaveData();
        Host.Start(prefsPath);
        Play("Mission8");
        // 40 puts the player first, for 550; after Restart, 10 ranks behind 40, 30 and 20, so
        // fourth place pays 50 and gold reaches 600.
        EndCompetition(40, 1, 1, 1, 1);
        Assert.Equal("550", TextOf("Reward"));

        Click("Restart");
        Host.Wait(0.06f);
        EndCompetition(10, 20, 30, 40, 1);
        Assert.Equal("4/5", TextOf("Place"));
        Assert.Equal("50", TextOf("Reward"));
        Assert.Equal(600, Data.gold);
        Assert.False(Shown("NextLevel"));
    }

    [Fact]
    public void ReplayingAnEarlierMissionKeepsTheMissionsOpenedSince()
    {
        Play();
        EndCompetition(10, 1, 1, 1, 1);
        Click("NextLevel");
        Host.Wait(0.06f);
        EndCompetition(10, 1, 1, 1, 1);
        // Winning mission 2 raises maxLevel to 2; replaying mission 1 afterwards must not lower
        // it, so Mission3 stays open.
        Assert.Equal(2, Data.maxLevel);

        Click("Home");
        Host.Wait(0.06f);
        Play();
        EndCompetition(10, 1, 1, 1, 1);
        Assert.Equal(2, Data.maxLevel);
        Click("Home");
        Host.Wait(0.06f);
        Assert.True(Host.Find("Mission3").GetComponent<Button>().interactable);
    }

    [Fact]
    public void PauseStopsTimeAndHomeAndRestartLeaveThroughTheLoadingScene()
    {
        Play();
        Click("Pause");
        Assert.True(Shown("PauseUI"));
        Host.Wait(2);
        // Two seconds of pause leave the timer at its start.
        Assert.Equal("3:00", TextOf("TimerText"));
        Click("Resume");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shown("PauseUI"));

        GameController first = Game;
        Click("Pause");
        Click("Restart");
        Host.Wait(0.06f);
        // Restart is expected to build a new GameController, not reuse the paused one.
        Assert.NotSame(first, Game);
        Assert.Equal(1, Time.timeScale);
        Click("Pause");
        Click("Home");
        Host.Wait(0.06f);
        Assert.Equal("menu", Engine.sceneName);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void KeyBCancelsTheCastAndReelsTheBobberIn()
    {
        Play();
        Vector3 cameraAt = Camera.main.transform.localPosition;
        // Before the launch: nothing is thrown, the bobber stays on the rod and the aim comes back.
        Cast();
        Host.Wait(0.3f);
        // Pressing B before the launch must not log any exception.
        NoException(() => Host.Key(KeyCode.B));
        Assert.False(Game.player.isFishing);
        Host.Wait(2);
        Assert.True(Game.player.isBobberInRod);
        Host.Wait(4.1f);
        Assert.True(Shown("Marker"));
        Host.Wait(5);
        Assert.False(Game.isFishPeck);

        // Before the camera moves to the bobber.
        Click("FishingButton");
        Host.Wait(0.1f);
        Click("FishingButton");
        // Stopping the slider after 0.1 seconds is not a perfect cast, so Popup6 is expected to
        // stay hidden.
        Assert.False(Shown("Popup6"));
        Host.Wait(1);
        Host.Key(KeyCode.B);
        Assert.False(Game.player.isFishing);
        Assert.Equal("Start", TextOf("FishingButtonText"));
        Assert.Equal(0.5f, Time.timeScale);
        Host.Wait(6.1f);
        Assert.True(Game.player.isBobberInRod);
        Assert.Equal(1, Time.timeScale);
        Assert.Same(Game.player.transform, Camera.main.transform.parent);

        // While the camera moves to the bobber; past the longest bite delay no fish bites.
        Cast();
        Host.Wait(1.5f);
        Host.Key(KeyCode.B);
        Host.Wait(6.1f);
        Assert.Equal(cameraAt, Camera.main.transform.localPosition);
        Host.Wait(2);
        Assert.False(Game.isFishPeck);

        // A normal cast after the three cancels must still get a bite.
        Cast();
        WaitForBite();
        Assert.True(Game.isFishPeck);
    }

    [Fact]
    public void TheVisionButtonShowsNormalThenOldVision()
    {
        Play();
        Click("VisionButton");
        Assert.True(Shown("NormalVision"));
        Click("VisionButton");
        Assert.True(Shown("OldVision"));
        Assert.False(Shown("NormalVision"));
    }

    [Fact]
    public void IslandsAndHorsesAreShownAtRandom()
    {
        Play();
        Transform[] islands = Host.Find<RandomizeIslands>().islands;
        Assert.Contains(islands, i => i.gameObject.activeSelf);
        Assert.Contains(islands, i => !i.gameObject.activeSelf);
        // With seed 7, the islands show four distinct yaw angles.
        Assert.Equal(4, islands.Select(i => (int)i.eulerAngles.y).Distinct().Count());
        GameObject[] horses = Host.Find<RandomHorseActivate>().Objects;
        Assert.Contains(horses, h => h.activeSelf);
        Assert.Contains(horses, h => !h.activeSelf);
    }

    [Fact]
    public void TheTimingSlidesColourTheirZonesAndCountEachTry()
    {
        Play();
        Assert.False(Shown("SlidesPanel"));
        // Host.Call returns a confirmation string when the method was invoked.
        Assert.Equal("called SliderController.SpawnSlides", Host.Call("SliderController.SpawnSlides", null));
        Host.Wait(0.02f);
        Image[] zones = Enumerable.Range(1, 9).Select(i => Host.Find("Zone" + i).GetComponent<Image>()).ToArray();
        Assert.All(zones, z => Assert.Contains(z.color, new[] { new Color(0, 1, 0, 0.6f), new Color(1, 0, 0, 0.6f) }));
        Assert.Contains(zones, z => z.color.g == 1);
        foreach (Image end in new[] { zones[0], zones[8] })
        {
            // Vertices are sorted by x; each end zone is expected to fade from transparent at its
            // leftmost vertex to its full colour at vertex 3.
            var vertices = end.vertices.OrderBy(v => v.position.x).ToList();
            Assert.Equal(0, vertices[0].color.a);
            Assert.Equal(((Color32)end.color).ToString(), vertices[3].color.ToString());
        }
        // Each middle zone is drawn in its own colour, red or green.
        Assert.All(zones[1..8], z => Assert.All(z.vertices, v => Assert.Equal(((Color32)z.color).ToString(), v.color.ToString())));

        Assert.False(Shown("CatchButton"));
        Host.Wait(3);
        SliderController slides = Host.Find<SliderController>();
        // Below the canvas's middle, each try's text still rises from where it appears.
        slides.transform.localPosition = new Vector3(0, -200, 0);
        for (int i = 0; i < 3; i++)
        {
            // The slider value picks one of the nine zones by floor(value * 9), clamped so value 1
            // stays on zone 9; for example 0.5 gives index 4, Zone5.
            bool good = zones[System.Math.Min(8, Mathf.FloorToInt(slides.slider.value * 9))].color.g == 1;
            int before = slides.goodTries;
            Click("CatchButton");
            // Only a catch on a green zone counts as a good try.
            Assert.Equal(good ? before + 1 : before, slides.goodTries);
            Host.Wait(0.3f);
            Assert.All(slides.SlidesGO.GetComponentsInChildren<Text>().Where(t => t.name == "SlidesInfoText(Clone)"),
                t => Assert.InRange(t.transform.localPosition.y, 29, 91));
        }
        // Three clicks are expected to use up the tries and close the panel.
        Assert.Equal(3, slides.goodTries + slides.badTries);
        Assert.False(Shown("SlidesPanel"));
    }
}
