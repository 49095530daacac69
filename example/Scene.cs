// The host's part: a level's scene as the Inspector wires it, and the physics, buttons and bus
// that drive it.
using System;
using System.Globalization;
using System.Linq;
using Invector.CharacterController;
using UnityEngine;

public class Scene
{
    public PlayerController player;
    public DoorController door;
    public TSTrafficAI trafficAI;
    public TSSimpleCar_Wheel wheel1, wheel2;

    /// <summary>
    /// Saves the level to play, builds its scene and starts it.
    /// </summary>
    public Scene(int level)
    {
        // Saved before GamePlay is added. AddComponent runs Awake at once, and GamePlay.Awake
        // reads CurrentLevel into indexLevel, so saving later would leave the level at its default
        // of 1.
        PlayerPrefs.SetInt("CurrentLevel", level);
        GamePlay game = Make("GamePlay").AddComponent<GamePlay>();
        game.WinMain = Make("WinMain");
        game.WinControls = Make("WinControls");
        game.WinRcc = Make("WinRcc", false);
        // One stand point per level, pos1 to pos16 at x = 1 to 16 along z = 20. The tests expect
        // level n to use pos[n - 1], so level 2 stands at (2, 0, 20).
        game.pos = Enumerable.Range(1, 16).Select(i => Make("pos" + i, position: new Vector3(i, 0f, 20f)).transform).ToArray();

        GameObject body = Make("player");
        body.AddComponent<Animator>();
        body.AddComponent<vMeleeManager>();
        body.AddComponent<vMeleeCombatInput>();
        player = body.AddComponent<PlayerController>();
        player.blankScreen = Make("blankScreen", false);
        player.btnDoor = Make("btnDoor", false);
        player.btnPickItem = Make("btnPickItem", false);
        player.btnPutDownItem = Make("btnPutDownItem", false);
        player.btnCar = Make("btnCar", false);
        player.mainCam = Make("mainCam");
        player.mainCam.AddComponent<vThirdPersonCamera>();
        player.mainCam.AddComponent<RCC_Camera>().enabled = false;
        // Seven hidden level cameras. If the main camera is off and none is active, Status reports
        // level-1.
        player.levelCams = Enumerable.Range(0, 7).Select(i => Make("levelCam" + i, false)).ToArray();
        // Tagged Car and given a Collider so that stay playerCar finds it. FreezeRotation holds
        // until the car is entered.
        player.playerCar = Make("playerCar", true, "Car");
        player.playerCar.AddComponent<Collider>();
        player.playerCar.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
        player.playerCar.AddComponent<RCC_CarControllerV3>().enabled = false;
        player.carPos = new[] { Make("carPos", position: new Vector3(5f, 0f, 5f)).transform };
        // Hidden items held1 to held16, one per level: level 5 is handed pickUpItems[4], and level
        // 2 picks up held2.
        player.pickUpItems = Enumerable.Range(1, 16).Select(i => Make("held" + i, false)).ToArray();
        player.levelsObjects = new[] { Make("levelsObjects0"), Make("levelsObjects1", false) };
        player.family = Enumerable.Range(0, 9).Select(i => Make("family" + i, i < 4)).ToArray();
        player.familyPos = Enumerable.Range(0, 4).Select(i => Make("familyPos" + i, position: new Vector3(i, 0f, -5f)).transform).ToArray();
        player.L4Smoke = Make("L4Smoke", false);

        GameObject aiCar = Make("aiCar", true, "Car");
        aiCar.AddComponent<Collider>();
        aiCar.AddComponent<RCC_AICarController>().enabled = false;

        // The door's two triggers and the item's and marker's triggers are children made by Make.
        // Each sits on its parent's position and carries a tag equal to its own name.
        GameObject doorBody = Make("door", position: new Vector3(0f, 0f, 8f));
        door = doorBody.AddComponent<DoorController>();
        doorBody.AddComponent<AudioSource>();
        Trigger("doorFront", "doorFront", doorBody);
        Trigger("doorBack", "doorBack", doorBody);
        Trigger("pickup", "pickup", Make("item", position: new Vector3(2f, 0f, 0f)));
        Trigger("putDown", "putDown", Make("marker", position: new Vector3(4f, 0f, 3f)));
        foreach (string name in new[] { "level" + level, "L2Cooking", "SleepTriggerL6", "SleepTrigger", "StudyTrigger" })
        {
            Trigger(name);
        }

        GameObject walker = Make("pedestrian");
        // A quarter turn about the vertical axis, so the velocity along world x points straight
        // ahead: InverseTransformDirection turns (1.5, 0, 0) into (0, 0, 1.5).
        walker.transform.rotation = new Quaternion(0f, 0.7071068f, 0f, 0.7071068f);
        walker.AddComponent<Rigidbody>().velocity = new Vector3(1.5f, 0f, 0f);
        walker.AddComponent<Animator>();
        trafficAI = walker.AddComponent<TSTrafficAI>();
        walker.AddComponent<PedestrianController>();

        GameObject car = Make("car");
        TSAntiRollBar bar = car.AddComponent<TSAntiRollBar>();
        // Both wheels sit on one object, where GetComponent would find only the first, so each is
        // also kept in its own field.
        bar.wheel1 = wheel1 = car.AddComponent<TSSimpleCar_Wheel>();
        bar.wheel2 = wheel2 = car.AddComponent<TSSimpleCar_Wheel>();

        // A zero-length first frame runs every enabled behaviour's Start, FixedUpdate and Update,
        // so the scene is set up while Time.time is still 0.
        Engine.Tick(0f);
    }

    static GameObject Make(string name, bool active = true, string tag = "Untagged", GameObject parent = null, Vector3 position = default)
    {
        GameObject made = new GameObject(name) { tag = tag };
        made.SetActive(active);
        // Both tests use Object's bool conversion, so a null or destroyed parent counts as none. A
        // child is placed on its parent's position, not on the given one.
        made.transform.parent = parent ? parent.transform : null;
        made.transform.position = parent ? parent.transform.position : position;
        return made;
    }

    static void Trigger(string name, string tag = "Untagged", GameObject parent = null) => Make(name, true, tag, parent).AddComponent<Collider>();

    /// <summary>
    /// Does one command as the host would; false for a line it doesn't know.
    /// </summary>
    public bool Do(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Every word after the first is parsed with invariant culture. A word that isn't a number
        // becomes NaN, so wait x leaves numeric false and falls to default.
        float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : float.NaN).ToArray();
        bool numeric = !numbers.Any(float.IsNaN);
        // Only two-word commands look for a trigger. A name with no active object gives null,
        // which the when trigger guards below test through the bool conversion.
        Collider trigger = words.Length == 2 ? GameObject.Find(words[1])?.GetComponent<Collider>() : null;
        // The case key is the first word plus the word count, so ai 0.5 0.2 0.8 becomes ai 4 and a
        // wrong count matches no case. A blank line gives an empty key and returns false.
        switch (words.Length == 0 ? "" : words[0] + " " + words.Length)
        {
            case "enter 2" when trigger:
            case "stay 2" when trigger:
            case "exit 2" when trigger:
                // enter becomes OnTriggerEnter, stay becomes OnTriggerStay and exit becomes
                // OnTriggerExit, each called with the trigger's Collider on the player's
                // MonoBehaviours.
                player.gameObject.SendMessage("OnTrigger" + CultureInfo.InvariantCulture.TextInfo.ToTitleCase(words[0]), trigger);
                break;
            case "press 2" when words[1] == "pick":
                player.PickUp();
                break;
            case "press 2" when words[1] == "put":
                player.PutDown();
                break;
            case "press 2" when words[1] == "door":
                player.StartCoroutine(player.OpenOrCloseDoor());
                break;
            case "press 2" when words[1] == "car":
                player.EnterCar();
                break;
            case "bus 2" when numeric:
                player.BusLevel(numbers[0]);
                break;
            case "ai 4" when numeric:
                trafficAI.steering = numbers[0];
                trafficAI.brake = numbers[1];
                trafficAI.throttle = numbers[2];
                break;
            case "wheels 3" when numeric:
                wheel1.compression = numbers[0];
                wheel2.compression = numbers[1];
                break;
            case "wait 2" when numeric:
                // Runs fifty 0.02 s frames per second, rounded to whole frames: wait 3.48 runs 174
                // frames, while wait 0.005 or a negative time runs none.
                for (int frame = (int)Math.Round(numbers[0] * 50); frame > 0; frame--)
                {
                    Engine.Tick(0.02f);
                }
                break;
            default:
                return false;
        }
        return true;
    }

    /// <summary>
    /// The time, the level, and what the player and the scene show now.
    /// </summary>
    public string Status()
    {
        PlayerController p = player;
        GameObject held = p.GetComponent<vMeleeManager>().rightWeapon;
        Animator walker = trafficAI.GetComponent<Animator>();
        Vector3 at = p.transform.position;
        string buttons = string.Join(",", new[] { p.btnCar, p.btnDoor, p.btnPickItem, p.btnPutDownItem }.Where(b => b.activeSelf).Select(b => b.name));
        string doorState = door.closedDoor ? "closed" : door.breakDoorBackward ? "backward" : "forward";
        // Reports car while the car camera is on, player while the main camera is active, and
        // otherwise the index of the first active level camera.
        string camera = p.mainCam.GetComponent<RCC_Camera>().enabled ? "car" : p.mainCam.activeSelf ? "player" : "level" + Array.FindIndex(p.levelCams, c => c.activeSelf);
        // Invariant formatting keeps a dot as the decimal sign. Times and positions get two
        // decimals and the anti-roll forces none.
        return FormattableString.Invariant($"t={Time.time:0.00} level={GamePlay.instance.indexLevel} saved={PlayerPrefs.GetInt("CurrentLevel")} buttons=[{buttons}] blank={p.blankScreen.activeSelf} locked={p.GetComponent<vMeleeCombatInput>().lockInput} held={(held ? held.name : "none")} door={doorState} camera={camera} engine={p.playerCar.GetComponent<RCC_CarControllerV3>().engineRunning} player=({at.x:0.00},{at.y:0.00},{at.z:0.00}) pedestrian speed={walker.GetFloat("Speed"):0.00} direction={walker.GetFloat("Direction"):0.00} reported={trafficAI.currentSpeed:0.00} antiroll={wheel1.AntiRollBarForce:0}/{wheel2.AntiRollBarForce:0}");
    }
}
