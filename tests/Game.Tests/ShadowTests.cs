/*
 * Checks shadow projection. SimpleShadow places a sprite under its source, and LineShadow samples
 * a bezier spline into LineRenderer points. Both cast through the scene's ShadowSettings onto the
 * ShadowTarget ground. The theory pins ShadowUtils.GetProjectedPoint on its own, for a flat and a
 * turned ground and with a depth.
 */
using UnityEngine;
using Xunit;

public class ShadowTests
{
    /// <summary>
    /// Light at -45 degrees with z angle 45 and distance scale 0.5, over a ground child at y = -2
    /// turned around z by groundAngle; every test here projects with these settings.
    /// </summary>
    static GameObject Scene(float groundAngle = 0f)
    {
        var scene = new GameObject("Scene");
        var settings = scene.AddComponent<ShadowSettings>();
        settings.lightAngle = -45f;
        settings.lightAngleZ = 45f;
        settings.distScaleFactor = 0.5f;
        var ground = TestGame.Child(scene, "Ground");
        ground.transform.position = new Vector3(0, -2, 0);
        ground.transform.rotation = Quaternion.Euler(0, 0, groundAngle);
        ground.AddComponent<ShadowTarget>();
        return scene;
    }

    [Fact]
    public void Job22_ShadowsOfAThingAndOfALineLieOnTheGroundAndFollowThem()
    {
        TestGame.Start();
        var scene = Scene();
        var thing = TestGame.Child(scene, "Thing");
        thing.transform.position = new Vector3(1, 2, 0);
        var shadow = TestGame.Child(scene, "Shadow");
        var renderer = shadow.AddComponent<SpriteRenderer>();
        shadow.AddComponent<SimpleShadow>().source = thing.transform;
        var cable = TestGame.Child(scene, "Cable");
        cable.transform.position = new Vector3(0, 2, 0);
        var spline = cable.AddComponent<BezierSplineComponent>();
        spline.Spline.AppendPoint(Vector3.zero, BaseSpline.SplinePointType.Corner, Vector3.zero, Vector3.zero);
        spline.Spline.AppendPoint(new Vector3(2, 0, 0), BaseSpline.SplinePointType.Corner, Vector3.zero, Vector3.zero);
        var line = TestGame.Child(scene, "CableShadow").AddComponent<LineRenderer>();
        var lineShadow = line.gameObject.AddComponent<LineShadow>();
        lineShadow.sourceSpline = spline;
        // With resolution 2 the two-point spline is sampled into 3 points: its two ends and its
        // middle.
        lineShadow.resolution = 2;

        // The cable runs from (0, 2) to (2, 2) in world space, and its samples are expected to
        // cast to x = 4, 5, 6 on y = 0, the same offset as the thing at (1, 2) casting to (5, 0).
        Host.Step();
        Assert.Equal(new Vector3(5, 0, 0), shadow.transform.position);
        Assert.Equal(3, line.positionCount);
        Assert.Equal(new[] { new Vector3(4, 0, 0), new Vector3(5, 0, 0), new Vector3(6, 0, 0) },
            new[] { line.GetPosition(0), line.GetPosition(1), line.GetPosition(2) });

        // Lowering the thing to (1, 0) moves its shadow to (3, -1) on the next step, so the shadow
        // tracks its source every frame.
        thing.transform.position = new Vector3(1, 0, 0);
        Host.Step();
        Assert.Equal(new Vector3(3, -1, 0), shadow.transform.position);
        // An inactive source hides the shadow by disabling its renderer rather than the object.
        thing.SetActive(false);
        Host.Step();
        Assert.False(renderer.enabled);
    }

    [Theory]
    [InlineData(0f, 1f, 2f, 0f, 5f, 0f)]
    [InlineData(0f, 1f, 2f, 2f, 6f, -0.5f)]
    [InlineData(90f, -4f, -1f, 0f, -2f, -5f)]
    public void Rule_APointIsCastAlongTheLightOntoTheGroundLoweredByItsDepth(float groundAngle, float x, float y, float depth, float shadowX, float shadowY)
    {
        TestGame.Start();
        var scene = Scene(groundAngle);
        var point = ShadowUtils.GetProjectedPoint(new Vector3(x, y, 0), scene.GetComponent<ShadowSettings>(), scene.GetComponentInChildren<ShadowTarget>(), depth);
        Assert.Equal(shadowX, point.x, 3);
        Assert.Equal(shadowY, point.y, 3);
    }
}
