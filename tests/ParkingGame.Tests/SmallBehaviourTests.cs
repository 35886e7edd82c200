/*
 * Unit tests for small standalone components: ad callback forwarding, frame-rate changes on focus,
 * per-renderer render queues, the button pulse, and two camera followers. Each test builds fresh
 * GameObjects, moves time forward with Engine.Frame or Engine.Run, and then checks transforms or
 * settings. Because time is stepped by hand, the step sizes passed in decide the expected
 * positions and scales.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SmallBehaviourTests
{
    public SmallBehaviourTests()
    {
        // xUnit creates a new instance for each test, so this constructor resets the shared engine
        // state before every test.
        Engine.Reset();
    }

    /// <summary>
    /// Positions are compared by distance rather than equality because the cameras move toward
    /// their goal in float steps. A failure message shows both vectors. The default tolerance is
    /// 0.01 world units.
    /// </summary>
    private static void AssertNear(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
    {
        Assert.True(Vector3.Distance(expected, actual) < tolerance, expected + " != " + actual);
    }

    [Fact]
    public void YouAppiCallbacksRaiseTheirEvents()
    {
        var manager = new GameObject("YouAppiManager").AddComponent<YouAppiManager>();
        // This is called before any handler is attached, so it checks that raising an event with
        // no subscribers does not throw. The final count of ten and the empty Exceptions list
        // confirm that.
        manager.VideoEnded();
        var raised = new List<string>();
        manager.videoLoadFailedEvent += () => raised.Add("videoLoadFailed");
        manager.videoLoadSuccessEvent += () => raised.Add("videoLoadSuccess");
        manager.videoShowFailedEvent += () => raised.Add("videoShowFailed");
        manager.videoStartedEvent += () => raised.Add("videoStarted");
        manager.videoEndedEvent += () => raised.Add("videoEnded");
        manager.interstitialLoadFailedEvent += () => raised.Add("interstitialLoadFailed");
        manager.interstitialLoadSuccessEvent += () => raised.Add("interstitialLoadSuccess");
        manager.interstitialShowFailedEvent += () => raised.Add("interstitialShowFailed");
        manager.interstitialStartedEvent += () => raised.Add("interstitialStarted");
        manager.interstitialEndedEvent += () => raised.Add("interstitialEnded");

        foreach (string callback in new[] { "VideoLoadFailed", "VideoLoadSuccess", "VideoShowFailed", "VideoStarted", "VideoEnded",
            "InterstitialLoadFailed", "InterstitialLoadSuccess", "InterstitialShowFailed", "InterstitialStarted", "InterstitialEnded" })
        {
            // SendMessage reaches each public callback by its name. The callback must raise the
            // event of the same name with a lowercase first letter, for example VideoLoadFailed
            // raises videoLoadFailed.
            manager.SendMessage(callback);
            Assert.Equal(char.ToLower(callback[0]) + callback.Substring(1), raised[raised.Count - 1]);
        }
        // Ten callbacks give ten entries, so no callback raised an extra event.
        Assert.Equal(10, raised.Count);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void FrameRateDropsWhenUnfocusedAndReturnsAFrameAfterFocus()
    {
        GameObject go = new GameObject("FocusFix");
        go.AddComponent<UnityFocusFix>();

        // Losing focus lowers the target frame rate to 30 at once.
        go.SendMessage("OnApplicationFocus", false);
        Assert.Equal(30, Application.targetFrameRate);
        go.SendMessage("OnApplicationFocus", true);
        // Regaining focus does not restore the rate in the same call. It goes back to 60 only
        // after the next frame.
        Assert.Equal(30, Application.targetFrameRate);
        Engine.Frame();
        Assert.Equal(60, Application.targetFrameRate);
    }

    [Fact]
    public void RenderQueueIsSetOnThisRenderersOwnMaterials()
    {
        // Materials with a null shader are enough, since only renderQueue is read.
        var shared = new Material((Shader)null);
        var other = new Material((Shader)null);
        GameObject go = new GameObject("Glass");
        go.AddComponent<Renderer>().sharedMaterials = new[] { shared, other };

        // The assertions follow with no frame stepped, so the component does its work as soon as
        // it is added.
        go.AddComponent<SetRenderQueue>();

        Material[] own = go.GetComponent<Renderer>().sharedMaterials;
        // Only the first slot is raised to 3000; the second keeps 2000.
        Assert.Equal(3000, own[0].renderQueue);
        Assert.Equal(2000, own[1].renderQueue);
        // The original shared material is unchanged, so the renderer now holds copies and other
        // users of that material are not affected.
        Assert.Equal(2000, shared.renderQueue);
    }

    [Fact]
    public void PopingPulsesUntilStopped()
    {
        Poping poping = new GameObject("Button").AddComponent<Poping>();
        poping.CanPoping = true;
        float smallest = 1f, largest = 1f;

        // Sixty steps of 0.01 s cover 0.6 s, which is long enough to reach both ends of the pulse,
        // near 0.8 and 1.2 of the base scale.
        for (int i = 0; i < 60; i++)
        {
            Engine.Frame(0.01f);
            smallest = Math.Min(smallest, poping.transform.localScale.x);
            largest = Math.Max(largest, poping.transform.localScale.x);
        }
        Assert.InRange(smallest, 0.78f, 0.81f);
        Assert.InRange(largest, 1.19f, 1.22f);

        poping.SetBool(false);
        Engine.Run(0.2f, 0.01f);
        // After stopping, 0.2 s must bring the scale back to exactly one, not just close to it.
        Assert.Equal(Vector3.one, poping.transform.localScale);
    }

    [Fact]
    public void SmoothFollowCameraClosesOnThePointBehindTheTarget()
    {
        Transform target = new GameObject("Car").transform;
        target.rotation = Quaternion.Euler(0f, 90f, 0f);
        var follow = new GameObject("Camera").AddComponent<CameraSmoothFollow>();
        follow.target = target;

        // The target faces +X (yaw 90), so the point behind it is at (-6,6,0). After one 0.02 s
        // step the camera is a tenth of the way there from the origin, at (-0.6,0.6,0).
        Engine.Frame(0.02f);
        AssertNear(new Vector3(-0.6f, 0.6f, 0f), follow.transform.position);
        Engine.Run(3f, 0.02f);
        AssertNear(new Vector3(-6f, 6f, 0f), follow.transform.position);
        // The camera also turns to look at the target.
        AssertNear((target.position - follow.transform.position).normalized, follow.transform.forward);

        // With followBehind off, the goal moves to the front side, +X, and three more seconds
        // bring the camera there.
        follow.followBehind = false;
        Engine.Run(3f, 0.02f);
        AssertNear(new Vector3(6f, 6f, 0f), follow.transform.position);
    }

    [Fact]
    public void SideScrollerCameraKeepsAWorldOffsetFromTheTarget()
    {
        GameObject target = new GameObject("Car");
        var side = new GameObject("Camera").AddComponent<SideScrollerCamera>();
        side.target = target;

        target.transform.position = new Vector3(5f, 0f, 0f);
        target.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        Engine.Frame();

        // The target is turned to yaw 90, yet the camera sits at the target plus a fixed
        // (0,10,-10), so the offset ignores the target's rotation. The view direction (0,-1,1)
        // points from the camera down to the target.
        AssertNear(new Vector3(5f, 10f, -10f), side.transform.position);
        AssertNear(new Vector3(0f, -1f, 1f).normalized, side.transform.forward);
    }
}
