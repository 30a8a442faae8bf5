using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xft;
using Xunit;

// The stroke scene: clips of 2 s (0.01 of a clip per frame at speed 1), the head on a 1 m arc about
// (0, 1.5, 0) at angle 180°·u², u going 0..1 across the stroke's span (StrokeScene.cs).
public class StrokeTests : IDisposable
{
    // Removes the path tables that the strokes played here record.
    public void Dispose()
    {
        foreach (string name in new[] { "7_0", "7_3", "7_4" })
        {
            File.Delete(Path.Combine(Application.dataPath, "Resources", name + ".bytes"));
        }
    }

    static Host Run(string commands)
    {
        Host host = Host.Load("stroke");
        host.Run(commands);
        return host;
    }

    static T Get<T>(string name)
    {
        return Host.Find(name).GetComponent<T>();
    }

    static AnimatorStateInfo State(string name)
    {
        return Get<Animator>(name).GetCurrentAnimatorStateInfo(0);
    }

    static string Sprite()
    {
        return Get<UISprite>("PlayPauseBtn").spriteName;
    }

    static void Near(float expected, float actual, float tolerance = 0.003f)
    {
        Assert.InRange(actual, expected - tolerance, expected + tolerance);
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, actual + " is not " + expected);
    }

    static int Count(string name)
    {
        return EngineLoop.AllObjects().Count(o => o.name == name);
    }

    [Fact]
    public void Job17_PlaysStrokeBetweenItsEvents()
    {
        // 7/4 spans 0.334..0.533: the trail starts in frame 34 and playback pauses in frame 54 (0.54).
        Host host = Run("broadcast PlayAnim 7 4 frames 33");
        XWeaponTrail trail = Get<XWeaponTrail>("RacketHead");
        Assert.True(State("Player").IsName("fanshouganyuan30"));
        Near(0.32f, Get<UISlider>("Slider").value);    // set in FixedUpdate, before the animator steps
        Assert.False(trail.Active);
        Assert.Equal("Pause", Sprite());
        host.Run("frames 1");
        Assert.True(trail.Active);
        host.Run("frames 30");
        Near(0.54f, State("Player").normalizedTime);
        Near(0.53f, Get<UISlider>("Slider").value);
        Assert.Equal(0f, Get<Animator>("Player").speed);
        Assert.Equal("Play", Sprite());
        Assert.Same(Host.Find("Player").transform, trail.mMeshObj.transform.parent);
        // Type 7 offsets 3 to 5 get the demo stroke 7/3.
        host.Run("broadcast PlayDemoAction frames 1");
        Assert.True(State("DemoPlayer").IsName("fanshougaoyuan"));
    }

    [Fact]
    public void Job18_PauseResumeSlowAndRepeat()
    {
        Host host = Run("broadcast PlayAnim 7 0 frames 10 send PlayPauseBtn OnClick frames 5");
        Near(0.10f, State("Player").normalizedTime);
        Assert.Equal("Play", Sprite());
        host.Run("send PlayPauseBtn OnClick frames 10");
        Near(0.20f, State("Player").normalizedTime);
        Assert.Equal("Pause", Sprite());
        host.Run("broadcast SlowSet frames 10");
        Near(0.25f, State("Player").normalizedTime);
        // Repeat: no pause at the stroke's end (0.65); the clip loops past 1.
        host.Run("broadcast SlowSet broadcast RepeatSet frames 100");
        Near(1.25f, State("Player").normalizedTime);
        Near(0.24f, Get<UISlider>("Slider").value);
        Assert.Equal("Pause", Sprite());
    }

    [Fact]
    public void Job19_SeekAndGoToPercent()
    {
        Host host = Run("broadcast PlayAnim 7 0 frames 10 send Player OnScrollBarMove 0.5 frames 3");
        // u = 0.2 / 0.35 = 4/7: angle 58.78°.
        Near(0.5f, State("Player").normalizedTime);
        Near(new Vector3(-0.5184f, 2.3551f, 0), Host.Find("RacketHead").transform.position);
        Assert.Equal("Play", Sprite());
        // 50% of 0.3..0.65 is 0.475: u = 0.5, angle 45°.
        host.Run("send Player SetPlayPos 50 frames 1");
        Near(0.475f, Get<UISlider>("Slider").value);
        Near(new Vector3(-0.7071f, 2.2071f, 0), Host.Find("RacketHead").transform.position);
    }

    [Fact]
    public void Job20_RecordsPathTable()
    {
        Run("broadcast PlayAnim 7 0 frames 70");
        string file = Path.Combine(Application.dataPath, "Resources", "7_0.bytes");
        var table = new JSONCustom.JSON(File.ReadAllText(file)).ToList<float>("data");
        // 35 distances (frames 31..65, the first 0). The arc grows as u², so 25% of the path lies
        // after 17 of the 34 moving steps: (17 + 1) / 35, not 0.25.
        Assert.Equal(100, table.Count);
        Near(18f / 35, table[24]);
        Near(1f, table[99]);
        Assert.Equal(table[24], ActionController.GetRealTimeProgress(25, 7, 0));
        Assert.Equal(1f, ActionController.GetRealTimeProgress(100, 7, 0));
        File.Delete(file);
        Assert.Equal(1f, ActionController.GetRealTimeProgress(24, 7, 0));
    }

    [Fact]
    public void Job21_PartPlayStepsAlongPath()
    {
        // Entry n is (n+1)%: 20% of the path is at 34·√0.2 + 1 = 16.21 samples, 60% at 27.34, so the
        // part runs from 0.3 + 0.1621 to 0.3 + 0.2734 of the clip.
        Host host = Run("broadcast PlayAnim 7 0 frames 70 broadcast PartPlay 20 60 frames 1");
        Near(0.4621f, State("Player").normalizedTime);
        Near(0.4621f, Get<UISlider>("Slider").value);
        // 0.1 s wait (frame 75), then 0.01 per fixed step (frames 76..80).
        host.Run("frames 9");
        Near(0.5121f, State("Player").normalizedTime);
        host.Run("frames 20");
        Near(0.5734f, State("Player").normalizedTime);
        Assert.Equal("Play", Sprite());
        Assert.True(Get<XWeaponTrail>("RacketHead").Active);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void Job22_KeyPointsOncePerTypeUntilNextStroke()
    {
        Host host = Run("broadcast PlayAnim 7 0 frames 70 broadcast DrawKeyPoint 50 0 frames 4 "
            + "broadcast DrawKeyPoint 50 0 frames 4 broadcast DrawKeyPoint 80 1 frames 4 broadcast DrawKeyPoint 50 2 frames 4");
        // Data player: 50% of the path → 25.04 samples → u = 0.7155 (92.1°); 80% → 31.41 → u = 0.8974.
        SpecialPoint[] data = Host.Find("DataPlayer").GetComponentsInChildren<SpecialPoint>();
        Assert.Equal(2, data.Length);
        Assert.Equal("击球点", data[0].Text3D.text);
        Assert.Equal(Color.red, data[0].BallRender.material.color);
        Near(new Vector3(0.0374f, 2.4993f, 0), data[0].transform.position);
        Assert.Equal("最大速度点", data[1].Text2D.text);
        Assert.Equal(Color.blue, data[1].BallRender.material.color);
        Near(new Vector3(0.8189f, 2.074f, 0), data[1].transform.position);
        // Demo player (at x = 2), its stroke 7/0 taken linearly: 50% → u = 0.5.
        SpecialPoint demo = Host.Find("DemoPlayer").GetComponentInChildren<SpecialPoint>();
        Assert.Equal("击球点", demo.Text3D.text);
        Near(new Vector3(1.2929f, 2.2071f, 0), demo.transform.position);
        host.Run("broadcast PlayAnim 7 0 frames 1");
        Assert.Equal(0, Count("KeyBall(Clone)"));
        host.Run("broadcast DrawKeyPoint 50 3 frames 4");
        Assert.Equal(Color.blue, Host.Find("KeyBall(Clone)").GetComponent<SpecialPoint>().BallRender.material.color);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void Job23_DemoStrokeAndAngleAtHighestPoint()
    {
        // Without the demo stroke played no angle is drawn.
        Host host = Run("broadcast PlayAnim 7 4 frames 60 broadcast Draw2DAngel 4550 broadcast PlayDemoAction frames 50");
        Assert.Equal(0, Count("AngleText(Clone)"));
        // Both HighestPointGet events pass at 0.44: the player's 7/4 at u = 0.5327 (51.07°), the demo's
        // 7/3 at u = 0.5093 (46.68°); the label sits 0.06·(t1 + t2) back from the hand (0, 1.5, 0).
        ActionControllerSimple demo = Get<ActionControllerSimple>("DemoPlayer");
        Near(new Vector3(-0.6860f, 2.2276f, 0), demo.HighestPoint);
        Near(new Vector3(0, 1.5f, 0), demo.HighestHandPoint);
        host.Run("broadcast Draw2DAngel 4550 frames 3");
        GameObject label = Host.Find("AngleText(Clone)");
        Assert.Equal("45.5°", label.GetComponent<TextMesh>().text);
        Assert.Same(Host.Find("DataPlayer").transform, label.transform.parent);
        Near(new Vector3(-0.0789f, 1.5903f, 0), label.transform.position);
        Transform lines = Host.Find("VectorCanvas3D").transform;
        Assert.Same(Host.Find("DataPlayer").transform, lines.parent);
        Assert.Equal(3, lines.childCount);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void Job24_DragTurnsPlayer()
    {
        // 10 px · 0.02 s · 10 = 2° about down.
        Host host = Run("send Player OnDrag 10,0");
        Near(358f, Host.Find("Player").transform.eulerAngles.y);
        host.Run("send Player OnDrag -5,0");
        Near(359f, Host.Find("Player").transform.eulerAngles.y);
    }

    [Fact]
    public void NothingHappensBeforeAStroke()
    {
        Run("send PlayPauseBtn OnClick send Player OnScrollBarMove 0.5 send Player SetPlayPos 50 broadcast PartPlay 20 60 "
            + "broadcast DrawKeyPoint 50 0 broadcast DrawKeyPoint 50 2 broadcast PlayDemoAction broadcast Draw2DAngel 4550 frames 10");
        Assert.Equal(0f, State("Player").length);
        Assert.Equal(0f, State("DemoPlayer").length);
        Assert.Equal(0, Count("KeyBall(Clone)") + Count("AngleText(Clone)"));
        Assert.Equal(Vector3.zero, Host.Find("RacketHead").transform.position);
    }

    [Fact]
    public void SlowRepeatAndRestartRules()
    {
        // Slow while paused keeps the pause and applies on resume; a new stroke turns it off.
        Host host = Run("broadcast PlayAnim 7 0 frames 5 send PlayPauseBtn OnClick broadcast SlowSet");
        Assert.Equal(0f, Get<Animator>("Player").speed);
        host.Run("send PlayPauseBtn OnClick");
        Assert.Equal(0.5f, Get<Animator>("Player").speed);
        host.Run("broadcast PlayAnim 7 0");
        Assert.Equal(1f, Get<Animator>("Player").speed);
        host.Run("frames 70");
        // Resumed after the stroke's end, the clip runs out (1.0 in frame 105): slider 0, paused; the next
        // click starts again from 0.
        host.Run("send PlayPauseBtn OnClick frames 40");
        Assert.Equal(0f, State("Player").length);
        Assert.Equal(0f, Get<UISlider>("Slider").value);
        Assert.Equal("Play", Sprite());
        host.Run("send PlayPauseBtn OnClick frames 10");
        Near(0.10f, State("Player").normalizedTime);
        Assert.Equal(1f, Get<Animator>("Player").speed);
        // Repeat turned on while paused resumes.
        host.Run("send PlayPauseBtn OnClick broadcast RepeatSet frames 1");
        Near(0.11f, State("Player").normalizedTime);
    }

    [Fact]
    public void OutOfRangeAndReversedParts()
    {
        // Percents outside 0..100 and demo key types other than 2 and 3 are ignored.
        Host host = Run("broadcast PlayAnim 7 0 frames 70 send Player SetPlayPos 101 broadcast PartPlay 20 101 "
            + "broadcast DrawKeyPoint -1 0 broadcast DrawKeyPoint 50 4 frames 10");
        Near(0.65f, State("Player").normalizedTime);
        Assert.Equal(0, Count("KeyBall(Clone)"));
        // Reversed: starts at 60% (0.5734), and its first step is past the end, so it stops at 20% (0.4621).
        host.Run("broadcast PartPlay 60 20 frames 1");
        Near(0.5734f, State("Player").normalizedTime);
        host.Run("frames 10");
        Near(0.4621f, State("Player").normalizedTime);
        Assert.Equal("Play", Sprite());
    }
}
