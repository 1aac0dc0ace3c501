/*
 * Checks through the scene host's frame loop that the menu camera follows the path's spline, that
 * flagged timer points raise TimerEvent once as the timer passes them (once a lap when the path
 * loops), and that ShockWave shakes the camera slightly off the path. Each test changes the path's
 * points or flags before waiting, so those changes apply to the play that follows.
 */
using UnityEngine;
using Xunit;
using ZalnoRix;

/// <summary>
/// The menu camera on its ZalnoRix path.
/// </summary>
public class CameraPathTests : SceneTest
{
    /// <summary>
    /// Looked up again on every use, from the CameraPathAnimator found in the current scene.
    /// </summary>
    static CameraPathAnimatorLibrary Path => Host.Find<CameraPathAnimator>().Library;

    /// <summary>Where the path puts its object this frame: Update uses the timer from before its advance.</summary>
    static Vector3 OnPath() => Path.GetSplineValue(Path.GetTimer() - Host.FrameStep / Path.PlayTime);

    [Fact]
    public void TheMenuCameraMovesAlongTheSpline()
    {
        Host.Wait(1);
        Vector3 first = Camera.main.transform.position;
        // A tolerance of 1e-4 allows only float rounding, so the camera must sit exactly where the
        // spline puts it.
        Assert.InRange(Vector3.Distance(OnPath(), first), 0, 1e-4f);
        Host.Wait(1);
        Assert.InRange(Vector3.Distance(OnPath(), Camera.main.transform.position), 0, 1e-4f);
        // After one more second the camera must have moved more than one unit, and its first
        // position must lie at height 3 to three decimal places.
        Assert.True(Vector3.Distance(first, Camera.main.transform.position) > 1);
        Assert.Equal(3, first.y, 3);
    }

    [Fact]
    public void AFlaggedTimerPointRaisesItsEventAsTheTimerCrossesIt()
    {
        var raised = new System.Collections.Generic.List<int>();
        Path.TimerEvent += id => raised.Add(id);
        Path.TimerPointArray[3].Flag = true;
        Path.TimerPointArray[9].Flag = true;
        // Giving point 9 a timer value of 1 means it is passed only at the end of the play, so up
        // to 11.1 seconds in it must stay unraised while point 3 fires between 2.9 and 3.1
        // seconds.
        Path.TimerPointArray[9].Time = 1;
        Host.Wait(2.9f);
        Assert.Empty(raised);
        Host.Wait(0.2f);
        Assert.Equal(new[] { 3 }, raised);
        Host.Wait(1);
        // A point already passed must not fire again while the timer keeps advancing in the same
        // play.
        Assert.Equal(new[] { 3 }, raised);
        // The play ends on the last point and rests there.
        Host.Wait(7);
        Assert.Equal(new[] { 3, 9 }, raised);
    }

    [Fact]
    public void ALoopingPathRaisesEachPointOnceALap()
    {
        var raised = new System.Collections.Generic.List<int>();
        Path.TimerEvent += id => raised.Add(id);
        Path.LoopFlag = true;
        Path.TimerPointArray[3].Flag = true;
        Path.TimerPointArray[8].Flag = true;
        // By 10.5 seconds the first lap has passed points 3 and 8 once each; three seconds later
        // the second lap has reached point 3 again but not yet point 8.
        Host.Wait(10.5f);
        Assert.Equal(new[] { 3, 8 }, raised);
        Host.Wait(3);
        Assert.Equal(new[] { 3, 8, 3 }, raised);
    }

    [Fact]
    public void AShockWaveShakesTheObjectOffThePath()
    {
        Host.Wait(0.5f);
        Path.ShockWave(1, 1, 1);
        float farthest = 0;
        // Twenty single frames are stepped one at a time so the gap between the camera and the
        // spline is measured after every frame, and the largest gap is kept.
        for (int i = 0; i < 20; i++)
        {
            Engine.Step(Host.FrameStep);
            farthest = Mathf.Max(farthest, Vector3.Distance(OnPath(), Camera.main.transform.position));
        }
        // The shake must move the camera off the path, but by no more than 0.2 units.
        Assert.InRange(farthest, 0.01f, 0.2f);
    }
}
