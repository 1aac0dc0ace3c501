using UnityEngine;
using Xunit;

/// <summary>
/// Free fishing: the fish spot that a cast is aimed at decides the fish.
/// </summary>
public class FreeFishingTests : SceneTest
{
    public FreeFishingTests()
    {
        Play("FreeFishing");
    }

    /// <summary>Turns by a drag of that many pixels, casts and waits for the bite or its end.</summary>
    static void CastTurnedBy(float pixels)
    {
        Host.Drag(300, 300, 300 + pixels, 300);
        Cast();
        Host.Wait(5.1f);
    }

    [Fact]
    public void ACastAimedAtASpotLandsThatSpotsFish()
    {
        for (int i = 0; i < 10; i++)
            FishData.instance.chanceToFishLines[0, i] = FishData.instance.chanceToFishHooks[0, i] = 1;
        CastTurnedBy(300);
        Assert.True(Game.isFishPeck);
        Reel();
        Assert.True(Shown("Popup1"));
        Assert.Equal("Roach", TextOf("FishName"));
        Assert.NotEqual("0", TextOf("FreeTableWeight1"));
    }

    [Fact]
    public void ACastBesideTheSpotsEndsWithoutABite()
    {
        var errors = new System.IO.StringWriter();
        System.IO.TextWriter standard = System.Console.Error;
        System.Console.SetError(errors);
        CastTurnedBy(900);
        System.Console.SetError(standard);
        Assert.False(Game.isFishPeck);
        Assert.False(Game.player.isFishing);
        Assert.True(Shown("Popup0"));
        Assert.False(Shown("SpawnArrow"));
        Assert.Equal("", errors.ToString());
    }

    [Fact]
    public void AFishTooBigForTheRodIsLost()
    {
        CastTurnedBy(-300);
        Reel();
        Assert.True(Shown("Popup0"));
        Assert.False(Shown("Popup1"));
        Assert.Equal("0", TextOf("FreeTableWeight1"));
    }
}
