/*
 * Plays levels through Scene's text commands and checks the player, the scene and GamePlay after
 * each step. Each test starts from Engine.Reset and a new Scene, because the engine's objects,
 * coroutines, timers and saved ints are static and shared; that is also why parallel runs are
 * turned off. Each timed step is checked one 0.02 s frame before it is due and again when it is
 * due, which pins the exact second each change lands.
 */
using System;
using Invector.CharacterController;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The level's actions first, then the rules they rest on, played through the start's scene and commands.
/// </summary>
public class LevelTests
{
    Scene scene;

    PlayerController player => scene.player;

    /// <summary>
    /// Read from GamePlay.instance, which the GamePlay of each new Scene sets in Awake, so it
    /// follows the latest Play.
    /// </summary>
    static int Level => GamePlay.instance.indexLevel;

    /// <summary>
    /// True when two neighbouring family members exist as active, undestroyed copies. Kids(2) asks
    /// for family2(Clone) and family3(Clone), the names Instantiate gives.
    /// </summary>
    static bool Kids(int first) => GameObject.Find("family" + first + "(Clone)") && GameObject.Find("family" + (first + 1) + "(Clone)");

    void Play(int level, params string[] commands)
    {
        // Without the reset, the old scene's objects would keep running every frame, and
        // GameObject.Find could return them before the new ones.
        Engine.Reset();
        scene = new Scene(level);
        Do(commands);
    }

    void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Assert.True(scene.Do(command), command);
        }
    }

    [Fact]
    public void LevelSetUpPlacesTheCarHandsTheItemOrSpawnsKids()
    {
        // Level 5 hands out pickUpItems[4], so held items are indexed by level minus one.
        Play(5);
        Assert.Equal(player.carPos[0].position, player.playerCar.transform.position);
        Assert.True(player.pickUpItems[4].activeSelf);
        Assert.Same(player.pickUpItems[4], player.GetComponent<vMeleeManager>().rightWeapon);
        Play(3);
        Assert.True(Kids(2));
        Assert.False(player.playerCar.activeSelf);
        Play(7);
        Assert.False(player.playerCar.activeSelf);
    }

    [Fact]
    public void ReachingTheEndBlanksTheScreenAndLevelsUpAfterItsDelay()
    {
        // Level up comes at 3.5 s. At 4 s the end trigger is removed and the screen clears.
        Play(2, "enter level2");
        vMeleeCombatInput input = player.GetComponent<vMeleeCombatInput>();
        Assert.True(player.blankScreen.activeSelf && input.lockInput);
        Assert.False(input.horizontalInput.useInput || input.verticallInput.useInput || GamePlay.instance.WinControls.activeSelf);
        Assert.Equal("Untagged", GameObject.Find("level2").tag);
        Do("wait 3.48");
        Assert.Equal(2, Level);
        Do("wait 0.02");
        Assert.Equal(3, Level);
        Assert.Equal(3, PlayerPrefs.GetInt("CurrentLevel"));
        Do("wait 0.48");
        Assert.True(GameObject.Find("level2") && player.blankScreen.activeSelf);
        Do("wait 0.02");
        Assert.Null(GameObject.Find("level2"));
        Assert.False(player.blankScreen.activeSelf);
    }

    [Fact]
    public void AnEndTriggerForAnotherLevelThanTheSavedOneDoesNothing()
    {
        Play(2);
        // Only the saved level moves to 3 while indexLevel stays 2, so the level2 trigger no
        // longer matches the saved level.
        PlayerPrefs.SetInt("CurrentLevel", 3);
        Do("enter level2");
        Assert.False(player.blankScreen.activeSelf);
        Do("wait 4");
        Assert.Equal(2, Level);
        Assert.NotNull(GameObject.Find("level2"));
    }

    [Fact]
    public void LevelOnesEndSwapsItsObjectsTwoSecondsIn()
    {
        Play(1, "enter level1", "wait 1.98");
        Assert.True(player.levelsObjects[0].activeSelf);
        Do("wait 0.02");
        Assert.False(player.levelsObjects[0].activeSelf);
        Assert.True(player.levelsObjects[1].activeSelf);
    }

    [Fact]
    public void StayingInTriggersShowsTheirButtonsAndLeavingOneHidesThem()
    {
        Play(2, "stay playerCar", "stay doorFront", "stay pickup");
        Assert.True(player.btnCar.activeSelf && player.btnDoor.activeSelf && player.btnPickItem.activeSelf);
        Do("exit pickup");
        Assert.False(player.btnCar.activeSelf || player.btnDoor.activeSelf || player.btnPickItem.activeSelf);
    }

    [Fact]
    public void CarryingHidesTheCarButtonShowsPutAndLevelsUpOnlyInLevelsFourAndFourteen()
    {
        Play(2, "stay putDown");
        Assert.False(player.btnPutDownItem.activeSelf);
        // In level 2, carrying doesn't level up even 3.2 s later. It does hide the car button and
        // lets the put-down marker show its button.
        Do("stay pickup", "press pick", "wait 3.2", "stay playerCar", "stay putDown");
        Assert.Equal(2, Level);
        Assert.False(player.btnCar.activeSelf);
        Assert.True(player.btnPutDownItem.activeSelf);
        Do("exit putDown");
        Assert.False(player.btnPutDownItem.activeSelf);
        Play(7, "stay aiCar");
        Assert.False(player.btnCar.activeSelf);
    }

    [Fact]
    public void PickingUpTakesTheItemAndLevelFourLevelsUpASecondLater()
    {
        Play(4);
        GameObject item = GameObject.Find("item");
        Animator animator = player.GetComponent<Animator>();
        // Timeline: the player walks toward the item at x = 2, Pick starts at 1.2 s, the item is
        // taken at 2.2 s and level 5 comes at 3.2 s.
        Do("stay pickup", "press pick", "wait 0.5");
        Assert.InRange(player.transform.position.x, 0.1f, 1.99f);
        Do("wait 0.68");
        Assert.Null(animator.state);
        Do("wait 0.02");
        Assert.Equal("Pick", animator.state);
        Do("wait 0.98");
        Assert.True(item.activeSelf);
        Do("wait 0.02");
        Assert.False(item.activeSelf || player.btnPickItem.activeSelf);
        Assert.Equal("Untagged", item.tag);
        Assert.True(player.pickUpItems[3].activeSelf);
        Assert.Same(player.pickUpItems[3], player.GetComponent<vMeleeManager>().rightWeapon);
        Do("wait 0.98");
        Assert.Equal(4, Level);
        Do("wait 0.02");
        Assert.Equal(5, Level);
        Assert.Equal(5, PlayerPrefs.GetInt("CurrentLevel"));
    }

    [Fact]
    public void PuttingDownLeavesACopyAtTheMarkerAndLevelsUpTwoSecondsLater()
    {
        // The item is held by 2.2 s, as in level 4, and put is pressed then. Put plays at 3.2 s,
        // the copy appears at 4 s and the level rises at 6 s.
        Play(2, "stay pickup", "press pick", "wait 2.2", "stay putDown", "press put", "wait 0.98");
        Animator animator = player.GetComponent<Animator>();
        Assert.Equal("Pick", animator.state);
        Do("wait 0.02");
        Assert.Equal("Put", animator.state);
        Do("wait 0.78");
        Assert.Null(GameObject.Find("held2(Clone)"));
        Do("wait 0.02");
        // The copy takes the marker's position, (4, 0, 3). The marker itself is destroyed, so Find
        // no longer returns it.
        Assert.Equal(new Vector3(4f, 0f, 3f), GameObject.Find("held2(Clone)").transform.position);
        Assert.False(player.pickUpItems[1].activeSelf);
        Assert.Null(GameObject.Find("marker"));
        Assert.Null(player.GetComponent<vMeleeManager>().rightWeapon);
        Do("wait 1.98");
        Assert.Equal(2, Level);
        Do("wait 0.02");
        Assert.Equal(3, Level);
    }

    [Fact]
    public void TheDoorPressedOpensAndClosesAgainAfterThePlayerMovesOn()
    {
        // The door opens backward from its front at 2.5 s and, with the player on the pickup
        // trigger, shuts again at 9.5 s.
        Play(2, "stay doorFront", "press door", "stay pickup", "wait 2.48");
        DoorController door = scene.door;
        Assert.True(door.closedDoor);
        Do("wait 0.02");
        Assert.True(!door.closedDoor && door.breakDoorBackward && !door.breakDoorForward);
        Assert.True(door.GetComponent<AudioSource>().isPlaying);
        Do("wait 6.98");
        Assert.False(door.closedDoor);
        Do("wait 0.02");
        Assert.True(door.closedDoor && !door.breakDoorBackward);
    }

    [Fact]
    public void TheDoorOpensForwardFromItsBackAndStaysOpenInLevelThree()
    {
        // From its back the door breaks forward, and in level 3 it is still open at 10 s.
        Play(3, "stay doorBack", "press door", "wait 10");
        Assert.True(!scene.door.closedDoor && scene.door.breakDoorForward && !scene.door.breakDoorBackward);
    }

    [Fact]
    public void EnteringTheCarSwitchesToItBehindTheBlankScreen()
    {
        Play(10);
        Assert.True(Kids(0));
        // The switch comes 2 s after the press, behind a blank screen that clears 2 s later.
        Do("press car", "wait 1.98");
        Assert.True(player.blankScreen.activeSelf && player.gameObject.activeSelf);
        Do("wait 0.02");
        Assert.False(player.mainCam.GetComponent<vThirdPersonCamera>().enabled || player.gameObject.activeSelf || Kids(0));
        Assert.True(player.mainCam.GetComponent<RCC_Camera>().enabled && GamePlay.instance.WinRcc.activeSelf);
        Assert.True(player.playerCar.GetComponent<RCC_CarControllerV3>().engineRunning);
        // The car was built with FreezeRotation, so None shows that its rotation is freed on
        // entry.
        Assert.Equal(RigidbodyConstraints.None, player.playerCar.GetComponent<Rigidbody>().constraints);
        Do("wait 1.98");
        Assert.True(player.blankScreen.activeSelf);
        Do("wait 0.02");
        Assert.False(player.blankScreen.activeSelf);
    }

    /// <summary>
    /// Parameters: the story trigger, the level, the level camera shown, the family member turned
    /// on, the level-up time in seconds, and whether the player ends at pos[level - 1]. Each
    /// trigger is removed at 0.3 s.
    /// </summary>
    [Theory]
    [InlineData("L2Cooking", 2, 4, 5, 6f, true)]
    [InlineData("SleepTriggerL6", 6, 5, 4, 5f, false)]
    [InlineData("SleepTrigger", 15, 3, 7, 12f, true)]
    [InlineData("StudyTrigger", 16, 6, 8, 10f, true)]
    public void StoryScenesShowTheirCameraAndFamilyMoveThePlayerAndLevelUp(string trigger, int level, int camera, int member, float levelUp, bool moved)
    {
        Play(level, "enter " + trigger, "wait 0.28");
        Assert.NotNull(GameObject.Find(trigger));
        Do("wait 0.02");
        Assert.Null(GameObject.Find(trigger));
        Assert.True(player.levelCams[camera].activeSelf && GamePlay.instance.WinMain.activeSelf);
        // Brings the clock to 0.02 s before the level-up; for L2Cooking, 0.3 + 5.68 = 5.98 s. The
        // wait command rounds to whole frames, which absorbs the float error of levelUp - 0.32f.
        Do(FormattableString.Invariant($"wait {levelUp - 0.32f}"));
        Assert.Equal(level, Level);
        Do("wait 0.02");
        Assert.Equal(level + 1, Level);
        Assert.True(player.family[member].activeSelf);
        Assert.Equal(moved, player.transform.position.Equals(GamePlay.instance.pos[level - 1].position));
    }

    [Fact]
    public void LevelSevensCarSceneEnablesTheAICarLevelsUpAndRemovesIt()
    {
        Play(7);
        GameObject aiCar = GameObject.Find("aiCar");
        // F_Kiss plays at once. The AI car is enabled at 3 s, the level rises and the main camera
        // returns at 10 s, and the AI car is destroyed at 13 s.
        Do("enter aiCar");
        Assert.Equal("F_Kiss", player.GetComponent<Animator>().state);
        Do("wait 2.98");
        Assert.False(aiCar.GetComponent<RCC_AICarController>().enabled);
        Do("wait 0.02");
        Assert.True(aiCar.GetComponent<RCC_AICarController>().enabled);
        Do("wait 6.98");
        Assert.True(player.levelCams[2].activeSelf && Level == 7);
        Do("wait 0.02");
        Assert.Equal(8, Level);
        Assert.True(player.mainCam.activeSelf && !player.levelCams[2].activeSelf);
        Do("wait 2.98");
        // Uses Object's bool conversion, which turns false once the object is destroyed.
        Assert.True(aiCar);
        Do("wait 0.02");
        Assert.False(aiCar);
    }

    [Fact]
    public void TheBusShowsItsCameraRemovesTheKidsAndLevelsUpAfterItsTime()
    {
        Play(13);
        Assert.True(Kids(0));
        // The bus value is the time to the level-up, so bus 5 levels up at 5 s; the kids go at
        // once.
        Do("bus 5");
        Assert.True(player.levelCams[0].activeSelf);
        Assert.False(Kids(0));
        Do("wait 4.98");
        Assert.Equal(13, Level);
        Do("wait 0.02");
        Assert.Equal(14, Level);
        Assert.True(player.mainCam.activeSelf && !player.levelCams[0].activeSelf);
    }

    [Fact]
    public void ThePedestrianWalksAsTheAIDrivesAndReportsItsSpeedAlongItsFacing()
    {
        // One 0.02 s frame lets TSTrafficAI's FixedUpdate pass the driving values to OnUpdateAI
        // and fill currentSpeed through UpdateCarSpeed.
        Play(2, "ai 0.5 0.2 0.8", "wait 0.02");
        Animator animator = scene.trafficAI.GetComponent<Animator>();
        Assert.Equal(0.6f, animator.GetFloat("Speed"), 4);
        Assert.Equal(22.5f, animator.GetFloat("Direction"));
        // Scene gives the walker's Rigidbody no constraints, so FreezeRotation here is set by
        // PedestrianController.
        Assert.Equal(RigidbodyConstraints.FreezeRotation, scene.trafficAI.GetComponent<Rigidbody>().constraints);
        // The walker's velocity of 1.5 lies along its own facing, and that is the speed expected
        // here.
        Assert.Equal(1.5f, scene.trafficAI.currentSpeed, 4);
        Do("ai 0 0.9 0.3", "wait 0.02");
        Assert.Equal(0f, animator.GetFloat("Speed"));
    }

    [Fact]
    public void TheAntiRollBarPushesTheWheelsEquallyAndOppositely()
    {
        // Compressions of 0.3 and 0.1 give forces of equal size and opposite sign.
        Play(2, "wheels 0.3 0.1", "wait 0.02");
        Assert.Equal(1200f, scene.wheel1.AntiRollBarForce, 2);
        Assert.Equal(-1200f, scene.wheel2.AntiRollBarForce, 2);
    }
}
