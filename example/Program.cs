/*
 * Clears PlayerPrefs once, then plays levels 0, 1 and 2 with no editor or player. For each level
 * it loads the selection scene, steps one frame so its scripts start, and prints the unlocked
 * buttons. It then clicks the level's button and Next, builds the gameplay scene and steps frames
 * while driving the car to the bay until the completion panel shows. Progress printed in each
 * round comes only from earlier rounds of this run. It exits with 1 when a level runs out of
 * frames and 0 when all three finish.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Plays levels 0, 1 and 2 in turn from fresh saved progress, doing Unity's part and the player's.
const float FrameTime = 0.05f;
const int MaxFrames = 2000;
string[] levelNames = { "fuel station", "workshop", "car wash" };

PlayerPrefs.DeleteAll();
for (int level = 0; level < 3; level++)
{
    SceneManager.LoadScene("LevelSelection");
    (LevelSelection selection, Button next) = Scenes.LevelSelectionScene();
    // Awake and Start run only inside a step, so the buttons' interactable states are read after
    // the selection scripts have set them.
    Engine.Step(FrameTime);
    Button[] buttons = selection.LevelButtons.Select(b => b.GetComponent<Button>()).ToArray();
    Console.WriteLine($"Unlocked levels: {string.Join(", ", Enumerable.Range(0, buttons.Length).Where(i => buttons[i].interactable))}");

    // The next level's button is tried first. A locked one refuses the click, and an unlocked
    // one's selection is replaced by the click on the level's own button below.
    if (!Scenes.Click(buttons[level + 1], () => selection.LevelDidSelected(level + 1)))
    {
        Console.WriteLine($"Level {level + 1} is locked: the click was refused");
    }
    Scenes.Click(buttons[level], () => selection.LevelDidSelected(level));
    Scenes.Click(next, selection.NextButtonPressed);
    Console.WriteLine($"Scene {SceneManager.GetActiveScene().name}, level {PlayerPrefs.GetInt("SelectedLevel")} ({levelNames[level]})");

    GameplayController gameplay = Scenes.GameplayScene();
    int frame = 0;
    // Caps the run at 2000 frames of 0.05 s, which is 100 s of game time.
    for (; frame < MaxFrames && !gameplay.LevelCompletePanel.activeSelf; frame++)
    {
        Engine.Step(FrameTime);
        // Stepping before driving lets the first frame's Start place the car at the level's
        // PlayerPosition before it moves.
        Scenes.Drive(gameplay, level);
    }
    if (!gameplay.LevelCompletePanel.activeSelf)
    {
        Console.WriteLine($"Level {level} did not complete within {MaxFrames} frames");
        return 1;
    }

    uSkyManager sky = UnityEngine.Object.FindObjectOfType<uSkyManager>();
    // The elapsed time is the frame count times FrameTime, so 150 frames print as 7.5 s.
    Console.WriteLine($"Level {level} complete after {frame * FrameTime:0.0} s");
    Console.WriteLine($"  sky: Timeline {sky.Timeline}, SunIntensity {sky.GetComponent<uSky.uSkyLight>().SunIntensity}, fog {(RenderSettings.fog ? "on" : "off")}");
    Console.WriteLine($"  fuel {gameplay.Fuel.value:0.0}, mood {gameplay.MoodSwings.value:0.00}, coins {gameplay.coins.CoinsText.text}");
    Console.WriteLine($"  UnlockedLevelsCount {PlayerPrefs.GetInt("UnlockedLevelsCount")}");
}
return 0;
