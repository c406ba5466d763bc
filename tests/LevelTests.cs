/*
 * Tests the Gameplay scene's levels by choosing a level through PlayerPrefs, loading the scene and
 * stepping the world frame by frame, then checking panels, PlayerPrefs values, sky settings and
 * service props. StartLevel clears all PlayerPrefs first, so each test starts with no coins and no
 * saved unlocks. Play steers the car toward the level's bay through Scenes.Drive on every frame
 * until a condition holds or time runs out, and Wait is Play with a condition that never holds.
 * MenuAndPropTests reuses StartLevel and Play.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one static world, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LevelTests
{
    /// <summary>
    /// Step length in seconds, and the amount Play adds to its clock per step, so 60 seconds of
    /// play is at most 1200 steps.
    /// </summary>
    const float Frame = 0.05f;

    // The Gameplay scene as LevelSelection's Next loads it, after GameplayController has started the level.
    internal static GameplayController StartLevel(int level)
    {
        // Clearing everything here is what lets the later tests expect Coins to equal exactly one
        // CashReward, since GetInt returns 0 for a missing key.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("SelectedLevel", level);
        SceneManager.LoadScene("Gameplay");
        GameplayController gameplay = Scenes.GameplayScene();
        Engine.Step(Frame);
        Engine.Step(Frame);
        return gameplay;
    }

    // Frames with the player driving into the bay, until done holds or the time runs out.
    internal static bool Play(GameplayController gameplay, int level, Func<bool> done, float seconds = 60f)
    {
        // The condition is tested before each step, so a condition that already holds costs no
        // frames.
        for (float t = 0; t < seconds && !done(); t += Frame)
        {
            // Input is set before the step, so the car acts on it during that same frame.
            Scenes.Drive(gameplay, level);
            Engine.Step(Frame);
        }
        // Checked once more after the loop, so a condition that first holds on the last allowed
        // step still counts as success.
        return done();
    }

    /// <summary>
    /// Runs the full time, because the condition is never true; for example, 12 seconds is 240
    /// steps. The result is dropped.
    /// </summary>
    static void Wait(GameplayController gameplay, int level, float seconds) => Play(gameplay, level, () => false, seconds);

    static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    [Fact]
    public void GameplayStartsOnlyTheSelectedLevelAtItsStart()
    {
        GameplayController gameplay = StartLevel(1);

        // Of the three level roots, only index 1 may be active.
        Assert.Equal(new[] { false, true, false }, gameplay.Levels.Select(l => l.LevelItem.activeSelf));
        Assert.Equal(gameplay.Levels[1].PlayerPosition.position, gameplay.currentVehicle.transform.position);
    }

    [Fact]
    public void LevelEndShowsItsPanelAndOnlyRaisesProgress()
    {
        GameplayController gameplay = StartLevel(1);
        // With 5 already unlocked, finishing level 1 must leave the count at 5, not lower it to 3.
        PlayerPrefs.SetInt("UnlockedLevelsCount", 5);
        gameplay.LevelComplete();
        Assert.Equal(5, PlayerPrefs.GetInt("UnlockedLevelsCount"));
        Assert.True(gameplay.LevelCompletePanel.activeSelf);
        Assert.False(gameplay.Controls.activeSelf);

        PlayerPrefs.SetInt("UnlockedLevelsCount", 2);
        gameplay.LevelComplete();
        // From 2, finishing level 1 gives 3, which is level + 2; level 0 gives 2 in the fuel test.
        Assert.Equal(3, PlayerPrefs.GetInt("UnlockedLevelsCount"));

        gameplay.LevelFailed();
        Assert.True(gameplay.LevelFailedPanel.activeSelf);
    }

    [Fact]
    public void EnvironmentIsFixedOnLevelZeroAndRainOverridesTheTime()
    {
        StartLevel(0);
        uSkyManager sky = Find<uSkyManager>();
        SelectionMenuController environment = Find<SelectionMenuController>();
        Assert.Equal(14.5f, sky.Timeline);
        Assert.Equal(0.7f, sky.GetComponent<uSky.uSkyLight>().SunIntensity);
        Assert.False(RenderSettings.fog);
        Assert.Null(environment.RoadMat.GetTexture("_MainTex"));

        environment.WeatherSelection(1);
        Assert.True(RenderSettings.fog);
        Assert.Equal(6.3f, sky.Timeline);
        Assert.True(environment.RainParticles[0].activeSelf);

        StartLevel(2);
        Assert.NotNull(Find<SelectionMenuController>().RoadMat.GetTexture("_MainTex"));
        // Any one of these five hours is accepted, so the test does not depend on which one level
        // 2 picks.
        Assert.Contains(Find<uSkyManager>().Timeline, new[] { 6.5f, 14.5f, 17.8f, 20f, 6.3f });
    }

    [Fact]
    public void FuelStationFillsTheTankPaysOnceAndCompletes()
    {
        GameplayController gameplay = StartLevel(0);
        VehicleFuelFilling station = Find<VehicleFuelFilling>();

        Assert.True(Play(gameplay, 0, () => gameplay.LevelCompletePanel.activeSelf));
        Assert.Equal(gameplay.Levels[0].CashReward, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(station.FuelValue, station.FuelBar.GetComponent<Slider>().value);
        // Allows up to 2 units of drain between the fill and the moment the level completes.
        Assert.InRange(gameplay.Fuel.value, station.FuelValue - 2f, station.FuelValue);
        Assert.Equal(2, PlayerPrefs.GetInt("UnlockedLevelsCount"));
    }

    [Fact]
    public void WorkshopRepairsPaysOnceAndWorkersWalkBack()
    {
        GameplayController gameplay = StartLevel(1);
        VehicleMaintenance workshop = Find<VehicleMaintenance>();

        Assert.True(Play(gameplay, 1, () => gameplay.LevelCompletePanel.activeSelf));
        Assert.Equal(gameplay.Levels[1].CashReward, PlayerPrefs.GetInt("Coins"));
        for (int i = 0; i < workshop.Workers.Length; i++)
        {
            Assert.True(workshop.Workers[i].GetComponent<Animator>().GetBool("Repair"));
            // The workers must be back exactly on their standing points, not just near them.
            Assert.Equal(workshop.WokersStandingPosition[i].position, workshop.Workers[i].transform.position);
        }
    }

    [Fact]
    public void CarWashSpinsTheBrushesPaysOnceAndCompletes()
    {
        GameplayController gameplay = StartLevel(2);
        VehicleWashService wash = Find<VehicleWashService>();
        Transform brush = wash.Brush[0].transform;
        // Recorded before any play, so a later change proves the brushes turned.
        Quaternion still = brush.rotation;

        Assert.True(Play(gameplay, 2, () => wash.WashParticles[0].activeSelf));
        Assert.True(gameplay.BlackOut.activeSelf);
        Assert.True(wash.MachineAnim[0].enabled);
        Wait(gameplay, 2, 1f);
        Assert.NotEqual(still, brush.rotation);

        // Continues from the wash state, without a restart, until the level completes.
        Assert.True(Play(gameplay, 2, () => gameplay.LevelCompletePanel.activeSelf));
        Assert.False(wash.Brush[0].GetComponent<TyreSpin>().enabled);
        Assert.False(wash.WashParticles[0].activeSelf);
        Assert.Equal(gameplay.Levels[2].CashReward, PlayerPrefs.GetInt("Coins"));
    }

    [Fact]
    public void RingNeedsAllSixFlagsAndStartsAgainAfterLeaving()
    {
        GameplayController gameplay = StartLevel(1);
        VehicleMaintenance workshop = Find<VehicleMaintenance>();
        Transform flag = workshop.ParkingFlag[5].transform;
        Vector3 flagPosition = flag.position;
        // Moving the sixth flag 50 units along X puts it out of the car's reach, so at most five
        // flags can be touched.
        flag.position += new Vector3(50, 0, 0);

        Wait(gameplay, 1, 12f);
        Assert.Equal(5, workshop.count);
        Assert.False(gameplay.Parking.activeSelf);

        flag.position = flagPosition;
        Wait(gameplay, 1, 2.5f);
        Assert.True(gameplay.Parking.activeSelf);
        // After 2.5 seconds with all six flags, the indicator must be only partly filled.
        Assert.InRange(gameplay.Parking.GetComponent<Image>().fillAmount, 0.4f, 0.6f);

        Transform car = gameplay.currentVehicle.transform;
        // Moving the car back to the start point must reset the count to 0 and hide the indicator
        // within one frame.
        car.position = gameplay.Levels[1].PlayerPosition.position;
        Engine.Step(Frame);
        Assert.False(gameplay.Parking.activeSelf);
        Assert.Equal(0, workshop.count);

        car.position = Scenes.Bay(1);
        Wait(gameplay, 1, 0.5f);
        Assert.True(gameplay.Parking.activeSelf);
        // A fill of at most 0.15 after 0.5 seconds shows the fill restarted from zero instead of
        // resuming from about half.
        Assert.InRange(gameplay.Parking.GetComponent<Image>().fillAmount, 0f, 0.15f);
    }

    [Fact]
    public void FuelDrainsAndAnEmptyTankFailsTheLevel()
    {
        GameplayController gameplay = StartLevel(0);
        FuelConsumption fuel = gameplay.currentVehicle.GetComponent<FuelConsumption>();

        // A single 2-second step is enough for the slider to follow the tank exactly.
        Engine.Step(2f);
        Assert.True(fuel.Fuel < 60f);
        Assert.Equal(fuel.Fuel, gameplay.Fuel.value);
        Assert.False(gameplay.LevelFailedPanel.activeSelf);

        fuel.Fuel = 0.25f;
        Engine.Step(1f);
        Engine.Step(1f);
        Assert.True(gameplay.LevelFailedPanel.activeSelf);
        // The slider must read 0, not a negative value, after 0.25 units meet two 1-second steps.
        Assert.Equal(0f, gameplay.Fuel.value);
    }

    [Fact]
    public void MoodDrainsWarnsBelow45AndFailsWhenEmpty()
    {
        GameplayController gameplay = StartLevel(1);
        MoodController mood = Find<MoodController>();

        Engine.Step(1f);
        Assert.True(gameplay.MoodSwings.value < 100f);
        Assert.False(gameplay.RestWarningObj.activeSelf);

        // 44.5 is just under the 45 threshold, so one step must show the warning.
        mood.MoodSwings = 44.5f;
        Engine.Step(1f);
        Assert.True(gameplay.RestWarningObj.activeSelf);

        // Raising the mood to 50 must hide the warning again within two steps.
        mood.MoodSwings = 50f;
        Engine.Step(1f);
        Engine.Step(1f);
        Assert.False(gameplay.RestWarningObj.activeSelf);

        mood.MoodSwings = 0.01f;
        Engine.Step(1f);
        Engine.Step(1f);
        Assert.True(gameplay.LevelFailedPanel.activeSelf);
    }

    [Fact]
    public void WorkerFacesItsPlaceStartsTheServiceOnceAndStopsOnReturn()
    {
        GameplayController gameplay = StartLevel(0);
        VehicleFuelFilling station = Find<VehicleFuelFilling>();
        Transform worker = station.Worker.transform;
        NavMeshAgent agent = station.Worker.GetComponent<NavMeshAgent>();
        CharacterWalk walk = station.Worker.GetComponent<CharacterWalk>();

        // The agent is enabled only while the worker walks: the first on/off pair is the walk to
        // the filling spot, and the second is the walk back.
        Assert.True(Play(gameplay, 0, () => agent.enabled));
        Assert.True(Play(gameplay, 0, () => !agent.enabled));
        Assert.Equal(station.WorkerFillingPos.position, worker.position);
        Assert.Equal(station.WorkerFillingPos.rotation, worker.rotation);
        Assert.True(station.Worker.GetComponent<Animator>().GetBool("Fill"));
        Assert.True(walk.flagDone);

        Assert.True(Play(gameplay, 0, () => agent.enabled));
        Assert.True(Play(gameplay, 0, () => !agent.enabled));
        Assert.Equal(station.WorkerStandingPos.position, worker.position);
        Assert.Equal(station.WorkerStandingPos.rotation, worker.rotation);
        Assert.False(walk.flagDone);
        // The payment is checked after 5 more seconds, once the worker has returned.
        Wait(gameplay, 0, 5f);
        Assert.Equal(gameplay.Levels[0].CashReward, PlayerPrefs.GetInt("Coins"));
    }
}
