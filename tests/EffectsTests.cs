/*
 * Loads the Effects scene and moves simulated time on with wait commands. It checks that a looped
 * shot stops and is then destroyed, and that with OnlyDeactivate set the shot is only hidden and
 * is checked again after being shown. It also checks that the spinner, spark, shot and camera turn
 * and move by fixed amounts per second.
 */
using UnityEngine;
using Xunit;

public class EffectsTests : Play
{
    [Fact]
    public void ALoopedEffectStopsAfterItsDurationThenIsDestroyed()
    {
        Load("Effects");
        var shot = GameObject.Find("Shot");
        var particles = shot.GetComponent<ParticleSystem>();
        var translate = shot.GetComponent<CFX_Demo_Translate>();
        // The effect's end falls between 2.4 and 2.6 seconds, and half a second after that the
        // object must be gone.
        Run("wait 2.4");
        Assert.True(particles.IsAlive(true) && translate.enabled);
        Run("wait 0.2");
        Assert.False(particles.IsAlive(true) || translate.enabled);
        Run("wait 0.5");
        // The check uses == rather than is null, so a destroyed object counts as null.
        Assert.True(shot == null);
    }

    [Fact]
    public void OnlyDeactivateHidesTheEffectAndChecksAgainOnceItIsBack()
    {
        Load("Effects");
        var shot = GameObject.Find("Shot");
        shot.GetComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
        Run("wait 3.1");
        Assert.True(shot != null && !shot.activeSelf);
        shot.SetActive(true);
        Run("wait 2.4");
        Assert.True(shot.activeSelf && shot.GetComponent<ParticleSystem>().IsAlive(true));
        Run("wait 0.7");
        Assert.False(shot.activeSelf);
    }

    [Fact]
    public void EffectsTurnAndMove()
    {
        Load("Effects");
        Transform spinner = GameObject.Find("Spinner").transform, spark = GameObject.Find("Spark").transform, shot = GameObject.Find("Shot").transform, camera = Camera.main.transform;
        float turned = spinner.eulerAngles.z, seen = camera.eulerAngles.y;
        Vector3 sparkFrom = spark.position, shotFrom = shot.position;
        Run("wait 1");
        // The spinner turns 90 degrees a second about z, checked to one decimal place.
        Assert.Equal(turned + 90, spinner.eulerAngles.z, 1);

        Assert.Equal((0f, 0f), (spark.eulerAngles.x, spark.eulerAngles.z));
        Assert.NotEqual(0f, spark.eulerAngles.y);
        Vector3 fell = spark.position - sparkFrom, heading = spark.rotation * Vector3.forward;
        Assert.Equal(-9.81f, fell.y, 2);
        // The zero cross product of the drop with the heading, together with the positive dot
        // product below, means the spark moved forward along its own heading.
        Assert.Equal(0, fell.x * heading.z - fell.z * heading.x, 3);
        Assert.True(Vector3.Dot(fell, heading) > 0);

        Assert.Equal((0f, 0f), (shot.localEulerAngles.x, shot.localEulerAngles.y));
        Assert.NotEqual(0f, shot.localEulerAngles.z);
        Assert.Equal(0, (shot.position - shotFrom - shot.rotation * Vector3.up * 2).magnitude, 3);

        Assert.Equal(seen + 30, camera.eulerAngles.y, 1);
        Assert.Equal(10, camera.position.magnitude, 3);
        CFX_Demo_RotateCamera.rotating = false;
        var at = camera.position.ToString();
        Run("wait 1");
        // Positions are compared as two-decimal strings, so the camera counts as still if any
        // drift rounds away.
        Assert.Equal(at, camera.position.ToString());
    }
}
