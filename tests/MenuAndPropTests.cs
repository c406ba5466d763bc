/*
 * Tests the LevelSelection menu (unlocking, the saved choice, scene buttons and the click sound)
 * and the trigger props inside levels. The prop tests use LevelTests.StartLevel and
 * LevelTests.Play. Each prop is first touched by a collider that is not the player, and only then
 * by the car driving in.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuAndPropTests
{
    static (LevelSelection selection, Button next) OpenLevelSelection()
    {
        SceneManager.LoadScene("LevelSelection");
        (LevelSelection selection, Button next) scene = Scenes.LevelSelectionScene();
        // One 0.05-second step before the buttons are read, so they show their unlock state.
        Engine.Step(0.05f);
        return scene;
    }

    /// <summary>
    /// Each entry is the interactable flag of the button at the same index in LevelButtons.
    /// </summary>
    static bool[] Unlocked(LevelSelection selection) => selection.LevelButtons.Select(b => b.GetComponent<Button>().interactable).ToArray();

    [Fact]
    public void LevelsUnlockInOrderAndNextSavesTheChoice()
    {
        PlayerPrefs.DeleteAll();
        (LevelSelection selection, Button next) = OpenLevelSelection();
        // With no saved data, opening the menu must write an unlock count of 1.
        Assert.Equal(1, PlayerPrefs.GetInt("UnlockedLevelsCount"));
        Assert.Equal(1, Unlocked(selection).Count(open => open));
        Assert.True(Unlocked(selection)[0]);

        PlayerPrefs.SetInt("UnlockedLevelsCount", 3);
        (selection, next) = OpenLevelSelection();
        Assert.Equal(new[] { true, true, true, false }, Unlocked(selection).Take(4));
        Assert.True(selection.LevelButtons[3].GetComponent<LevelSelectionButton>().LockImage.activeSelf);
        // Scenes.Click reports whether the click went through, which is false on a locked button.
        Assert.False(Scenes.Click(selection.LevelButtons[3].GetComponent<Button>(), () => selection.LevelDidSelected(3)));

        Assert.True(Scenes.Click(selection.LevelButtons[2].GetComponent<Button>(), () => selection.LevelDidSelected(2)));
        Scenes.Click(next, selection.NextButtonPressed);
        // Next must save the chosen index and load Gameplay.
        Assert.Equal(2, PlayerPrefs.GetInt("SelectedLevel"));
        Assert.Equal("Gameplay", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void MenuButtonsSaveTheirBackSceneAndLoadTheirScene()
    {
        PlayerPrefs.DeleteAll();
        LevelSelection selection = OpenLevelSelection().selection;

        selection.StoreButtonPressed();
        Assert.Equal("Store", SceneManager.GetActiveScene().name);
        Assert.Equal("LevelSelection", PlayerPrefs.GetString("StoreBackScene"));
        // The same LevelSelection instance is still used after the Store scene loads; the expected
        // back scene here is MainMenu, not LevelSelection.
        selection.ProductsPurchaseButtonPressed();
        Assert.Equal("ProductPurchase", SceneManager.GetActiveScene().name);
        Assert.Equal("MainMenu", PlayerPrefs.GetString("ProductBackScene"));
        selection.BackButtonPress();
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ButtonClickPlaysOnlyWithAClip()
    {
        (LevelSelection selection, Button next) = OpenLevelSelection();
        SoundController sound = Object.FindObjectOfType<SoundController>();
        Assert.False(sound.ButtonAudioSource.isPlaying);
        Scenes.Click(selection.LevelButtons[0].GetComponent<Button>(), () => selection.LevelDidSelected(0));
        Assert.True(sound.ButtonAudioSource.isPlaying);

        // A SoundController added at run time with no setup must not get an AudioSource after a
        // step.
        SoundController silent = new GameObject("Silent").AddComponent<SoundController>();
        Engine.Step(0.05f);
        Assert.Null(silent.GetComponent<AudioSource>());
    }

    // Puts a collider that is not the player where the car would touch, for one frame.
    static void NotPlayerAt(Vector3 position)
    {
        GameObject other = new GameObject("Not the player");
        // A radius of 2 covers the spot where the car's own collider would reach the trigger.
        other.AddComponent<SphereCollider>().radius = 2f;
        other.transform.position = position;
        Engine.Step(0.05f);
        // Deactivated after one frame, so it does not block the car that drives in later.
        other.SetActive(false);
    }

    [Fact]
    public void GarageShutterOpensForTheCarOnly()
    {
        GameplayController gameplay = LevelTests.StartLevel(1);
        GarageController garage = Object.FindObjectOfType<GarageController>();

        NotPlayerAt(garage.transform.position);
        Assert.False(garage.Shutter.enabled);
        // The shutter is expected to stay off until the car itself arrives.
        Assert.True(LevelTests.Play(gameplay, 1, () => garage.Shutter.enabled));
    }

    [Fact]
    public void BarrierHidesAndDoorOpensForTheCarOnly()
    {
        GameplayController gameplay = LevelTests.StartLevel(2);
        HideObjectOnTrigger entrance = Object.FindObjectOfType<HideObjectOnTrigger>();

        NotPlayerAt(entrance.transform.position);
        Assert.True(entrance.ObjectToHide.activeSelf);
        Assert.True(LevelTests.Play(gameplay, 2, () => !entrance.ObjectToHide.activeSelf));
        // The barrier is hidden and the door's Animator is switched on by the same car entry.
        Assert.True(entrance.Door.GetComponent<Animator>().enabled);
    }

    [Fact]
    public void StopSignShowsWhileTheCarTouchesTheLine()
    {
        GameplayController gameplay = LevelTests.StartLevel(0);
        StopIndication stop = Object.FindObjectOfType<StopIndication>();

        NotPlayerAt(stop.transform.position);
        Assert.False(stop.StopSign.activeSelf);
        Assert.True(LevelTests.Play(gameplay, 0, () => stop.StopSign.activeSelf));
        // Moving the car back to the start must clear the sign within one frame, since the car no
        // longer touches the line.
        gameplay.currentVehicle.transform.position = gameplay.Levels[0].PlayerPosition.position;
        Engine.Step(0.05f);
        Assert.False(stop.StopSign.activeSelf);
    }

    [Fact]
    public void ArrowPointsAtTheLevelTarget()
    {
        GameplayController gameplay = LevelTests.StartLevel(0);
        RotateObjectTowards arrow = gameplay.currentVehicle.GetComponent<ArrowControl>().arrow;
        // One step so the arrow has turned toward its target.
        Engine.Step(0.05f);

        Assert.Same(Object.FindObjectOfType<VehicleFuelFilling>().mapPoint, arrow.target);
        Vector3 toTarget = arrow.target.transform.position - arrow.transform.position;
        // The offset is normalized by multiplying by 1 over its length, then compared with the
        // arrow's forward direction within 1e-4.
        Assert.True(Vector3.Distance(toTarget * (1f / toTarget.magnitude), arrow.transform.rotation * Vector3.forward) < 1e-4f);
    }

    [Fact]
    public void HideObjectHidesItsOwnObject()
    {
        GameplayController gameplay = LevelTests.StartLevel(2);
        gameplay.BlackOut.SetActive(true);
        gameplay.BlackOut.GetComponent<HideGameObject>().HideObject();
        Assert.False(gameplay.BlackOut.activeSelf);
    }

    [Fact]
    public void TyreSpinTurnsBySpeedEachSecond()
    {
        LevelTests.StartLevel(2);
        TyreSpin brush = Object.FindObjectOfType<TyreSpin>();
        // Enabled directly, so the turning does not depend on the car wash starting it.
        brush.enabled = true;
        Quaternion before = brush.transform.rotation;
        Engine.Step(0.1f);

        // The expected rotation is speed times 0.1 s degrees about local Y; for example, a speed
        // of 100 gives 10 degrees. Forward vectors are compared because two quaternions of
        // opposite sign describe the same rotation.
        Vector3 expected = (before * Quaternion.Euler(0, brush.speed * 0.1f, 0)) * Vector3.forward;
        Assert.True(Vector3.Distance(expected, brush.transform.rotation * Vector3.forward) < 1e-4f);
        Assert.NotEqual(before, brush.transform.rotation);
    }
}
