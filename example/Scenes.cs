/*
 * Builds the objects of the level-selection and gameplay scenes in code, and acts as the player by
 * clicking and driving. Each object is stamped with SceneManager's load count when it is created.
 * A scene must therefore be built after its LoadScene call, since the next load counts the scene's
 * objects as destroyed. GameplayScene wires UI children to GameplayController and adds the tagged
 * vehicle, the environment and three levels. Each level builder shares Level, Flags, Worker and
 * Entrance, then adds its own service to the bay. The host calls Click and Drive between
 * Engine.Step frames.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Unity's and the player's part, which no script does: the objects of the two scenes, with their
/// inspector fields, as the scene files would hold them, and the player's clicks and driving.
/// The example and the tests both build their scenes here.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Ten selection buttons are made, although GameplayScene builds only three levels, at indices
    /// 0 to 2.
    /// </summary>
    public const int LevelCount = 10;

    // Each level's bay; the car starts 20 units before it.
    public static Vector3 Bay(int level) => new Vector3(100 * level, 0, 20);

    /// <summary>
    /// The Next button is returned apart from the selection's LevelButtons, so it is never locked
    /// with them.
    /// </summary>
    public static (LevelSelection selection, Button next) LevelSelectionScene()
    {
        LevelSelection selection = new GameObject("LevelSelection").AddComponent<LevelSelection>();
        selection.LevelButtons = new GameObject[LevelCount];
        for (int i = 0; i < LevelCount; i++)
        {
            GameObject button = new GameObject("Level " + i);
            button.AddComponent<Button>();
            // The lock image starts inactive and the Button starts interactable, so every button
            // is open until LockButton runs on it.
            button.AddComponent<LevelSelectionButton>().LockImage = Child(button.transform, "Lock", Vector3.zero, false);
            selection.LevelButtons[i] = button;
        }

        // Click finds this controller with FindObjectOfType to play the click sound.
        new GameObject("Sound").AddComponent<SoundController>().ButtonAudioClip = new AudioClip { name = "Click" };
        return (selection, new GameObject("Next").AddComponent<Button>());
    }

    public static GameplayController GameplayScene()
    {
        // The UI objects are children of the controller's transform, all placed at the origin.
        GameplayController gameplay = new GameObject("GameplayController").AddComponent<GameplayController>();
        Transform ui = gameplay.transform;
        gameplay.Fuel = Child(ui, "Fuel", Vector3.zero).AddComponent<Slider>();
        gameplay.MoodSwings = Child(ui, "MoodSwings", Vector3.zero).AddComponent<Slider>();
        gameplay.Parking = Child(ui, "Parking", Vector3.zero);
        gameplay.Parking.AddComponent<Image>();
        // The warning, blackout and both panels start inactive. The host watches
        // LevelCompletePanel.activeSelf to know when a level ends.
        gameplay.RestWarningObj = Child(ui, "RestWarning", Vector3.zero, false);
        gameplay.BlackOut = Child(ui, "BlackOut", Vector3.zero, false);
        // Its fade animation ends with an event that calls HideObject.
        gameplay.BlackOut.AddComponent<HideGameObject>();
        gameplay.Controls = Child(ui, "Controls", Vector3.zero);
        gameplay.LevelCompletePanel = Child(ui, "LevelComplete", Vector3.zero, false);
        gameplay.LevelFailedPanel = Child(ui, "LevelFailed", Vector3.zero, false);
        gameplay.coins = Child(ui, "Coins", Vector3.zero).AddComponent<CoinsController>();
        gameplay.coins.CoinsText = gameplay.coins.gameObject.AddComponent<Text>();

        // The Player tag is what ParkingCheck compares against when counting flag touches.
        GameObject vehicle = new GameObject("Vehicle") { tag = "Player" };
        // With radius 2 against a flag's 0.3, the car touches a flag when their centres are within
        // 2.3 units. Parked at the bay centre, it is 1.2 from the middle flags and √(1.2² + 1.5²)
        // ≈ 1.92 from the corner flags, so it touches all six.
        vehicle.AddComponent<SphereCollider>().radius = 2f;
        vehicle.AddComponent<FuelConsumption>();
        // The arrow sits 2 units above the car and moves with it as a child.
        vehicle.AddComponent<ArrowControl>().arrow = Child(vehicle.transform, "Arrow", new Vector3(0, 2, 0)).AddComponent<RotateObjectTowards>();
        gameplay.currentVehicle = vehicle;

        Environment();
        new GameObject("Mood").AddComponent<MoodController>();

        // The array order must match the level indices: SelectedLevel picks from it, and
        // Bay(index) places each level.
        gameplay.Levels = new[] { FuelStation(), Workshop(), CarWash() };
        return gameplay;
    }

    static void Environment()
    {
        // Fills the environment controller's inspector fields with empty named materials and
        // textures, and gives it the sky objects.
        SelectionMenuController environment = new GameObject("Environment").AddComponent<SelectionMenuController>();
        GameObject sky = new GameObject("Sky");
        environment.usky = sky.AddComponent<uSkyManager>();
        sky.AddComponent<uSky.uSkyLight>();

        environment.RainParticles = new[] { new GameObject("Rain") };
        environment.ThunderStorm = new[] { new GameObject("Thunder") };
        environment.DirtParticles = new GameObject("Dirt");
        environment.Trees = new[] { new Material { name = "Tree" } };
        environment.WallMaterial = new Material { name = "Wall" };
        environment.CliffMaterial = new Material { name = "Cliff" };
        environment.GroundMat = new Material { name = "Ground" };
        environment.RoadMat = new Material { name = "Road" };
        environment.GenericWallTexture = new Texture { name = "Wall" };
        environment.SummerRoadTexture = new[] { new Texture { name = "Road 0" }, new Texture { name = "Road 1" }, new Texture { name = "Road 2" } };
        environment.SummerGroundTexture = new Texture { name = "Summer ground" };
        environment.SummerCliffTexture = new Texture { name = "Summer cliff" };
        environment.SummerTrees = new[] { new Texture { name = "Summer tree" } };
        environment.DirtRoadTexture = new Texture { name = "Dirt road" };
        environment.DirtGroundTexture = new Texture { name = "Dirt ground" };
        environment.DirtCliffTexture = new Texture { name = "Dirt cliff" };
    }

    static LevelInfo FuelStation()
    {
        // Level 0 has a cash reward of 100.
        LevelInfo level = Level(0, 100, out Transform root, out GameObject bay, out GameObject parkingComponents);
        VehicleFuelFilling station = bay.AddComponent<VehicleFuelFilling>();
        station.parkingComponents = parkingComponents;
        station.ParkingFlag = Flags(parkingComponents.transform, flag => flag.FuelFilling = station);
        // The worker stands 6 units along +x from the bay and fills the tank from 3 units.
        station.WorkerStandingPos = Child(root, "WorkerStanding", bay.transform.position + new Vector3(6, 0, 0)).transform;
        station.WorkerFillingPos = Child(root, "WorkerFilling", bay.transform.position + new Vector3(3, 0, 0)).transform;
        // A yaw of -90 turns forward (0, 0, 1) to (-1, 0, 0), so at the filling spot the worker
        // faces back toward the bay.
        station.WorkerFillingPos.rotation = Quaternion.Euler(0, -90, 0);
        station.Worker = Worker(root, station.WorkerStandingPos, bay);
        station.FuelBar = Child(root, "FuelBar", Vector3.zero, false);
        station.FuelBar.AddComponent<Slider>();
        station.mapPoint = Child(root, "MapPoint", bay.transform.position);
        station.FuelValue = 60;

        // The stop line sits 2.5 units past the bay centre. With radius 1 plus the car's 2, the
        // parked car overlaps it, and since neither is a trigger the pair gets collision messages.
        GameObject stopLine = Child(root, "StopLine", bay.transform.position + new Vector3(0, 0, 2.5f));
        stopLine.AddComponent<SphereCollider>().radius = 1f;
        stopLine.AddComponent<StopIndication>().StopSign = Child(root, "StopSign", Vector3.zero);
        return level;
    }

    static LevelInfo Workshop()
    {
        LevelInfo level = Level(1, 150, out Transform root, out GameObject bay, out GameObject parkingComponents);
        VehicleMaintenance workshop = bay.AddComponent<VehicleMaintenance>();
        workshop.parkingComponents = parkingComponents;
        workshop.ParkingFlag = Flags(parkingComponents.transform, flag => flag.Maintenance = workshop);
        // There is one slot per side: index 0 is +x and index 1 is −x.
        workshop.WokersStandingPosition = new Transform[2];
        workshop.WorkersRepairingPositions = new Transform[2];
        workshop.Workers = new GameObject[2];
        for (int side = 0; side < 2; side++)
        {
            // The two workers walk mirrored paths, so they reach the car on the same frame.
            float x = side == 0 ? 1 : -1;
            workshop.WokersStandingPosition[side] = Child(root, "WorkerStanding", bay.transform.position + new Vector3(6 * x, 0, 0)).transform;
            workshop.WorkersRepairingPositions[side] = Child(root, "WorkerRepairing", bay.transform.position + new Vector3(3 * x, 0, 0)).transform;
            // With x = 1 the yaw is -90 and the worker faces −x; with x = -1 it is +90 and faces
            // +x. Either way the worker faces the bay.
            workshop.WorkersRepairingPositions[side].rotation = Quaternion.Euler(0, -90 * x, 0);
            workshop.Workers[side] = Worker(root, workshop.WokersStandingPosition[side], bay);
        }

        GameObject entrance = Entrance(root, bay);
        // The shutter's Animator starts disabled.
        Animator shutter = Child(root, "Shutter", Vector3.zero).AddComponent<Animator>();
        shutter.enabled = false;
        entrance.AddComponent<GarageController>().Shutter = shutter;
        return level;
    }

    static LevelInfo CarWash()
    {
        LevelInfo level = Level(2, 200, out Transform root, out GameObject bay, out GameObject parkingComponents);
        VehicleWashService wash = bay.AddComponent<VehicleWashService>();
        wash.parkingComponents = parkingComponents;
        wash.ParkingFlag = Flags(parkingComponents.transform, flag => flag.WashService = wash);
        wash.WashParticles = new[] { Child(root, "WashParticles", Vector3.zero) };
        wash.Brush = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            // The brushes stand 2 units to either side of the bay centre.
            wash.Brush[i] = Child(root, "Brush", bay.transform.position + new Vector3(i == 0 ? 2 : -2, 0, 0));
            wash.Brush[i].AddComponent<TyreSpin>().y = 1;
        }
        wash.MachineAnim = new[] { Child(root, "Machine", Vector3.zero).AddComponent<Animator>() };
        wash.Map = Child(root, "Map", bay.transform.position);

        GameObject entrance = Entrance(root, bay);
        HideObjectOnTrigger barrier = entrance.AddComponent<HideObjectOnTrigger>();
        // The barrier and the door are both placed at the entrance's position.
        barrier.ObjectToHide = Child(root, "Barrier", entrance.transform.position);
        barrier.Door = Child(root, "Door", entrance.transform.position);
        barrier.Door.AddComponent<Animator>().enabled = false;
        return level;
    }

    // A level's root, inactive until GameplayController starts it, with its bay trigger.
    static LevelInfo Level(int index, int reward, out Transform root, out GameObject bay, out GameObject parkingComponents)
    {
        // While the root is inactive, every child has activeInHierarchy false. Their scripts get
        // no Awake or Start and their colliders touch nothing until GameplayController.Start
        // activates the chosen level.
        GameObject item = new GameObject("Level " + index);
        item.SetActive(false);
        root = item.transform;
        // The bay trigger's radius is 3, so the car, with radius 2, touches it once their centres
        // are within 5 units.
        bay = Child(root, "Bay", Bay(index));
        SphereCollider bayTrigger = bay.AddComponent<SphereCollider>();
        bayTrigger.isTrigger = true;
        bayTrigger.radius = 3f;
        parkingComponents = Child(root, "ParkingComponents", Bay(index));
        // The car starts 20 units short of the bay along −z. At Drive's 0.2 per frame it reaches
        // the bay in 100 frames.
        return new LevelInfo { LevelItem = item, PlayerPosition = Child(root, "PlayerPosition", Bay(index) + new Vector3(0, 0, -20)).transform, CashReward = reward };
    }

    // A trigger the car passes on its way into the bay.
    static GameObject Entrance(Transform root, GameObject bay)
    {
        // The entrance is 6 units before the bay and keeps the default radius of 0.5, so the car
        // enters it at 2.5 units, that is 8.5 units short of the bay.
        GameObject entrance = Child(root, "Entrance", bay.transform.position + new Vector3(0, 0, -6));
        entrance.AddComponent<SphereCollider>().isTrigger = true;
        return entrance;
    }

    // Six flags around the bay's centre, all under a parked car.
    static ParkingCheck[] Flags(Transform parkingComponents, Action<ParkingCheck> owner)
    {
        ParkingCheck[] flags = new ParkingCheck[6];
        for (int i = 0; i < 6; i++)
        {
            // i % 2 picks the side, x = ±1.2, and i / 2 - 1 picks the row, -1, 0 or 1, giving z =
            // -1.5, 0 or 1.5. For example, i = 3 gives (-1.2, 0, 0) from the centre.
            GameObject flag = Child(parkingComponents, "Flag " + i, parkingComponents.position + new Vector3(i % 2 == 0 ? 1.2f : -1.2f, 0, 1.5f * (i / 2 - 1)));
            SphereCollider trigger = flag.AddComponent<SphereCollider>();
            trigger.isTrigger = true;
            trigger.radius = 0.3f;
            flags[i] = flag.AddComponent<ParkingCheck>();
            // The callback sets exactly one service field on the flag, so its touches count toward
            // that service only.
            owner(flags[i]);
        }
        return flags;
    }

    static GameObject Worker(Transform root, Transform standing, GameObject service)
    {
        GameObject worker = Child(root, "Worker", standing.position);
        // At 3 units per second, with frames of 0.05 s, the worker walks 0.15 units per frame. The
        // 3 units from the standing spot to the work spot take 20 frames.
        worker.AddComponent<NavMeshAgent>().speed = 3f;
        worker.AddComponent<Animator>();
        CharacterWalk walk = worker.AddComponent<CharacterWalk>();
        walk.speed = 1f;
        walk.AfterReachingDestination = service;
        return worker;
    }

    static GameObject Child(Transform parent, string name, Vector3 position, bool active = true)
    {
        GameObject child = new GameObject(name);
        // The parent is set before the position, so the position given is the world position.
        child.transform.parent = parent;
        child.transform.position = position;
        child.SetActive(active);
        return child;
    }

    // The player clicks a button: only an interactable one answers, with the click sound.
    public static bool Click(Button button, Action onClick)
    {
        // A button that is not interactable returns false at once, with no sound and no action.
        if (!button.interactable) return false;
        SoundController sound = UnityEngine.Object.FindObjectOfType<SoundController>();
        // With no active SoundController in the scene, the click goes ahead silently.
        if (sound) sound.ButtonClick();
        onClick();
        return true;
    }

    // The player drives the car a little towards the level's bay, while the controls are on.
    public static void Drive(GameplayController gameplay, int level)
    {
        Transform car = gameplay.currentVehicle.transform;
        // The car only moves, never turns, and MoveTowards stops it exactly on the bay. It does
        // not move while the Controls object is inactive, for example after LevelComplete or
        // LevelFailed.
        if (gameplay.Controls.activeSelf) car.position = Vector3.MoveTowards(car.position, Bay(level), 0.2f);
    }
}
