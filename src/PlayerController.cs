/*
 * Runs the player character's scripted per-level interactions. Trigger callbacks show or hide UI
 * buttons and fire level-specific sequences, while PickUp, PutDown and OpenOrCloseDoor start
 * coroutines that glide the player to a target, play an animation and then change the scene. Many
 * sequences end by starting GamePlay.instance.ILevelUp after a delay, and many read
 * GamePlay.instance.indexLevel to pick array entries, so pickUpItems, family, familyPos and
 * levelCams must be filled in the order those indices expect. itemCol, set by OnTriggerStay, is
 * shared by the pick, put and door coroutines. Camera cutscenes pair iCamSwitchOff with a later
 * iCamSwitchOn, which locks and then restores input and the WinMain and WinControls panels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Invector.CharacterController;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so it stays null until a PlayerController has started.
    /// </summary>
    public static PlayerController instance = null;

    [Separator("Game Objects")]
    public GameObject blankScreen;
    public GameObject playerCar;
    public GameObject mainCam;
    public GameObject btnDoor;
    public GameObject btnPickItem;
    public GameObject btnPutDownItem;
    public GameObject putDownPrefab;
    public GameObject btnCar;
    public GameObject[] pickUpItems;
    public GameObject[] levelsObjects;
    public GameObject[] family;
    public Transform[] familyPos;
    public GameObject L4Smoke;

    private GameObject pickItemDummy;
    private GameObject putDownCol;

    private GameObject kid1;
    private GameObject kid2;

    public Transform[] carPos;

    [Separator("Camera Switching")]
    public GameObject[] levelCams;



    /// <summary>
    /// Holds doorFront or doorBack from the door trigger the player last stayed in; OpenOrCloseDoor
    /// copies it as soon as it starts.
    /// </summary>
    private  string doorTag = string.Empty;

    // Lerps
    private Transform transformLerp;
    private Collider itemCol;
    /// <summary>
    /// While true, Update eases the player toward transformLerp; the pick, put and door coroutines
    /// set it and clear it.
    /// </summary>
    private bool isLerp;

    //Pick Put Bools
    private bool isPicked;
    public static bool openDoor;

    void Start()
    {
        instance = this;


        #region Comment
        if (GamePlay.instance.indexLevel == 3)
        {
            SpawnKids(family[2], family[3], familyPos[2], familyPos[3]);
            playerCar.SetActive(false);
        }
        if (GamePlay.instance.indexLevel == 5)
        {
            playerCar.transform.position = carPos[0].transform.position;
            playerCar.transform.rotation = carPos[0].transform.rotation;
            // indexLevel is used one-based: level 5 equips pickUpItems[4] from the start, the same
            // entry PickItem would use.
            pickUpItems[GamePlay.instance.indexLevel - 1].SetActive(true);
            GetComponent<vMeleeManager>().SetRightWeapon(pickUpItems[GamePlay.instance.indexLevel - 1]);
        }
        // kid1 and kid2 are spawned only in levels 10 and 13, and SwitchToCar destroys them for
        // the same levels.
        if (GamePlay.instance.indexLevel == 10 || GamePlay.instance.indexLevel == 13)
        {
            SpawnKids(family[0], family[1], familyPos[0], familyPos[1]);
        }
        if (GamePlay.instance.indexLevel == 7)
        {
            playerCar.SetActive(false);
        }

        #endregion
    }

    private void Update()
    {
        if (isLerp)
        {
            // Each frame covers a fixed fraction of the remaining gap rather than a fixed
            // distance, so the player slows near the target; at 60 fps, 6 × 1/60 moves about a
            // tenth of the gap per frame.
            gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, transformLerp.transform.position, Time.deltaTime * 6);
            gameObject.transform.rotation = Quaternion.Lerp(gameObject.transform.rotation, transformLerp.transform.rotation, Time.deltaTime * 5);
        }
    }
    
    private void OnTriggerEnter(Collider col)
    {
        #region Comment
        // Matches a trigger named "level" plus the saved CurrentLevel, e.g. "level4" when
        // CurrentLevel is 4, and completes the level behind the blank screen.
        if (col.gameObject.name == "level"+ PlayerPrefs.GetInt("CurrentLevel").ToString())
        {
            StartCoroutine(BlankScreenWait(col, true));

            if (GamePlay.instance.indexLevel == 1)
            {
                // SwapKids runs 2 s in, while the 4 s blank screen still hides the swap.
                Invoke("SwapKids", 2);
            }
        }
        // Each named trigger is destroyed 0.3 s after entry; each levelN coroutine passes its
        // argument minus 3 to ILevelUp, e.g. level2(7f) passes 4.
        if (col.gameObject.name == "L2Cooking")
        {
            Destroy(col.gameObject, 0.3f);
            StartCoroutine(level2(7f));
        }
        else if (col.gameObject.name == "SleepTriggerL6")
        {
            Destroy(col.gameObject, 0.3f);
            StartCoroutine(level6(5));
        }
        else if (col.gameObject.name == "SleepTrigger")
        {
            Destroy(col.gameObject, 0.3f);
            StartCoroutine(level15(10));
        }
        else if (col.gameObject.name == "StudyTrigger")
        {
            Destroy(col.gameObject, 0.3f);
            StartCoroutine(level16(8));
        }

        // Touching a car starts a sequence only in level 7; in other levels OnTriggerStay offers
        // the car button instead.
        if (col.gameObject.tag == "Car" && GamePlay.instance.indexLevel==7)
        {
            StartCoroutine(level7(col,10));
        }
        #endregion
    }
    
    private void OnTriggerStay(Collider col)
    {
        // The car button is held back while an item is carried, and never shown in level 7.
        if (col.gameObject.tag == "Car" && isPicked==false && GamePlay.instance.indexLevel != 7)
        {
            btnCar.SetActive(true);
        }
        if (col.gameObject.CompareTag("doorFront") || col.gameObject.CompareTag("doorBack"))
        {
            // Each stay overwrites itemCol, so the trigger reported last decides what the next
            // button press acts on.
            this.itemCol = col;
            btnDoor.SetActive(true);
           doorTag = col.gameObject.tag;
            
        }
        else if (col.gameObject.tag == "pickup")
        {
            btnPickItem.SetActive(true);
            itemCol = col;
            // The trigger's parent is the world object that PickItem hides.
            pickItemDummy = col.transform.parent.gameObject;
        }
        else if (col.gameObject.tag == "putDown" && isPicked == true)
        {
            btnPutDownItem.SetActive(true);
            itemCol = col;
            putDownCol = col.transform.parent.gameObject;
        }
    }

    private void OnTriggerExit(Collider col)
    {
        // Any exit hides all four buttons, even if the player is still inside another trigger;
        // OnTriggerStay shows the right ones again on the next physics step.
        btnDoor.SetActive(false);
        btnPickItem.SetActive(false);
        btnPutDownItem.SetActive(false);
        btnCar.SetActive(false);
    }

    public void PickUp()
    {
        // Only in levels 4 and 14 does picking the item complete the level.
        if (GamePlay.instance.indexLevel == 4 || GamePlay.instance.indexLevel == 14)
        {
            StartCoroutine(PickItem(true));
        }
        else
        {
            StartCoroutine(PickItem(false));
        }
    }

    #region Pick Up Func
    IEnumerator PickItem(bool levelComplete)
    {
        // Glides toward the trigger for 1.2 s, plays Pick, and after one more second hides the
        // world item and equips pickUpItems[indexLevel - 1], e.g. pickUpItems[3] in level 4.
        transformLerp = itemCol.GetComponent<Transform>();
        isLerp = true;
        yield return new WaitForSeconds(1.2f);
        GetComponent<Animator>().Play("Pick");
        yield return new WaitForSeconds(1f);
        isLerp = false;
        pickItemDummy.tag = "Untagged";
        pickItemDummy.SetActive(false);
        isPicked = true;

        pickUpItems[GamePlay.instance.indexLevel - 1].SetActive(true);
        btnPickItem.SetActive(false);
        GetComponent<vMeleeManager>().SetRightWeapon(pickUpItems[GamePlay.instance.indexLevel - 1]);

        if (levelComplete)
        {
            StartCoroutine(GamePlay.instance.ILevelUp(1));
        }
    }
    #endregion

    public void PutDown()
    {
        // Putting down always completes the level, with ILevelUp given 2.
        StartCoroutine(PutDown(true));
    }
    #region Put Down Func
    IEnumerator PutDown(bool levelComplete)
    {
        // Glides for 1 s, plays Put, then 0.8 s later places the item.
        transformLerp = itemCol.GetComponent<Transform>();
        isLerp = true;
        yield return new WaitForSeconds(1f);
        GetComponent<Animator>().Play("Put");
        yield return new WaitForSeconds(0.8f);
        isLerp = false;
        putDownCol.gameObject.tag = "Untagged";
        // A copy of the held item is left at the drop spot, then the held one is hidden and the
        // spot destroyed, so the spot cannot take a second item.
        Instantiate(pickUpItems[GamePlay.instance.indexLevel - 1], putDownCol.transform.position, putDownCol.transform.rotation);
        pickUpItems[GamePlay.instance.indexLevel - 1].SetActive(false);
        Destroy(putDownCol.gameObject);
        btnPutDownItem.SetActive(false);
        // Clearing rightWeapon leaves the melee manager with no weapon.
        GetComponent<vMeleeManager>().rightWeapon = null;

        if (levelComplete)
        {
            StartCoroutine(GamePlay.instance.ILevelUp(2));
        }
    }

    #endregion

    public IEnumerator OpenOrCloseDoor()
    {
        transformLerp = itemCol.GetComponent<Transform>();
        // The door and its tag are taken when the button is pressed, before the player moves on.
        DoorController door = itemCol.gameObject.GetComponentInParent<DoorController>();
        string pressedTag = doorTag;
        isLerp = true;
        yield return new WaitForSeconds(0.5f);
        isLerp = false;
        GetComponent<Animator>().Play("OpenDoor");
        yield return new WaitForSeconds(2f);


        // A front trigger sets breakDoorBackward and a back trigger sets breakDoorForward; any
        // other tag leaves the door unchanged, though DoorWait still runs.
        if (pressedTag == "doorFront")
        {
            door.closedDoor = false;
            door.breakDoorBackward = true;
            door.DoorSound();
        }

        else if (pressedTag == "doorBack")
        {
            door.closedDoor = false;
            door.breakDoorForward = true;
            door.DoorSound();
        }
        // In level 3 DoorWait is skipped, so doors opened there stay open.
        if (GamePlay.instance.indexLevel != 3)
        {
            StartCoroutine(DoorWait(door));
        }
    }
    /// <summary>
    /// Closes the door that was opened, 7 s later.
    /// </summary>
    IEnumerator DoorWait(DoorController door)
    {
        yield return new WaitForSeconds(7);
        door.breakDoorBackward = false;
        door.breakDoorForward = false;
        door.closedDoor = true;
    }

       /// <summary>
       /// Shows the blank screen for 4 s with movement and input locked, then destroys the trigger.
       /// With levelComplete, ILevelUp starts at 3.5 s, before the screen clears, and input stays
       /// locked; otherwise input and WinControls are restored.
       /// </summary>
       IEnumerator BlankScreenWait(Collider col, bool levelComplete)
    {


        col.gameObject.tag = "Untagged";
        blankScreen.SetActive(true);
        GetComponent<vMeleeCombatInput>().horizontalInput.useInput = false;
        GetComponent<vMeleeCombatInput>().verticallInput.useInput = false;

        GetComponent<vMeleeCombatInput>().lockInput = true;
        GamePlay.instance.WinControls.SetActive(false);

        if (levelComplete)
        {
            StartCoroutine(GamePlay.instance.ILevelUp(3.5f));
        }

        yield return new WaitForSeconds(4);

        Destroy(col.gameObject);
        blankScreen.SetActive(false);
        if (!levelComplete)
        {
            GetComponent<vMeleeCombatInput>().horizontalInput.useInput = true;
            GetComponent<vMeleeCombatInput>().verticallInput.useInput = true;
            GamePlay.instance.WinControls.SetActive(true);
            GetComponent<vMeleeCombatInput>().lockInput = false;
        }
    }

    /// <summary>
    /// Trigger-less variant used by the cutscenes and EnterCar: it locks input and hides
    /// WinControls but restores neither; BlankScreenActive only clears the blank screen after 4 s.
    /// </summary>
    void BlankScreenWait(bool levelComplete)
    {
        blankScreen.SetActive(true);
        GetComponent<vMeleeCombatInput>().lockInput = true;
        GamePlay.instance.WinControls.SetActive(false);

        if (levelComplete)
        {
            StartCoroutine(GamePlay.instance.ILevelUp(3.5f));
        }
        Invoke("BlankScreenActive", 4);
    }

    /// <summary>
    /// Plays F_Kiss, shows levelCams[2] until iCamSwitchOn returns to the main camera after time
    /// seconds, and 3 s in enables the car's AI driver and schedules the car's removal.
    /// </summary>
    IEnumerator level7(Collider col, float time)
    {
        GetComponent<Animator>().Play("F_Kiss");

        GetComponent<vMeleeCombatInput>().lockInput = true;
        iCamSwitchOff(levelCams[2]);

        StartCoroutine(iCamSwitchOn(levelCams[2],time));

        yield return new WaitForSeconds(3);

        col.gameObject.GetComponent<RCC_AICarController>().enabled = true;
        Destroy(col.gameObject, time);
        // Started 3 s in, so passing time - 3 lines ILevelUp up with the camera return: with time
        // 10 it gets 7, ending 10 s after the touch.
        StartCoroutine(GamePlay.instance.ILevelUp(time-3));
    }
    IEnumerator level2(float time)
    {
        // WinMain is hidden by iCamSwitchOff and shown again on the next line.
        iCamSwitchOff(levelCams[4]);
        GamePlay.instance.WinMain.SetActive(true);
        BlankScreenWait(false);
        L4Smoke.SetActive(true);
        yield return new WaitForSeconds(2);

        // Moves the player to GamePlay.instance.pos[indexLevel - 1] while the screen is blank.
        this.gameObject.transform.position = GamePlay.instance.pos[GamePlay.instance.indexLevel - 1].position;
        family[5].SetActive(true);
        StartCoroutine(GamePlay.instance.ILevelUp(time - 3));
    }

    /// <summary>
    /// Unlike level2, level15 and level16, this sequence does not move the player; it shows
    /// family[4] and hides family[6].
    /// </summary>
    IEnumerator level6(float time)
    {
        iCamSwitchOff(levelCams[5]);
        GamePlay.instance.WinMain.SetActive(true);      
        yield return new WaitForSeconds(1);
        BlankScreenWait(false);      
        yield return new WaitForSeconds(2);

   
        family[4].SetActive(true);
        family[6].SetActive(false);
        StartCoroutine(GamePlay.instance.ILevelUp(time - 3));
    }

    IEnumerator level15(float time)
    {
        // Plays S_yawn, then fades 3 s later and relocates the player 2 s after that.
        GetComponent<Animator>().Play("S_yawn");
        GetComponent<vMeleeCombatInput>().lockInput = true;
        iCamSwitchOff(levelCams[3]);
        GamePlay.instance.WinMain.SetActive(true);
        yield return new WaitForSeconds(3);
        BlankScreenWait(false);
        yield return new WaitForSeconds(2);
        this.gameObject.transform.position = GamePlay.instance.pos[GamePlay.instance.indexLevel - 1].position;
        family[7].SetActive(true);
        StartCoroutine(GamePlay.instance.ILevelUp(time - 3));
    }

    IEnumerator level16(float time)
    {
        GetComponent<vMeleeCombatInput>().lockInput = true;
        iCamSwitchOff(levelCams[6]);
        GamePlay.instance.WinMain.SetActive(true);
        yield return new WaitForSeconds(3);
        BlankScreenWait(false);
        yield return new WaitForSeconds(2);
        this.gameObject.transform.position = GamePlay.instance.pos[GamePlay.instance.indexLevel - 1].position;
        family[8].SetActive(true);
        StartCoroutine(GamePlay.instance.ILevelUp(time - 3));
    }

    void BlankScreenActive()
    {
        blankScreen.SetActive(false);
    }
    void SwapKids()
    {
        levelsObjects[0].SetActive(false);
        levelsObjects[1].SetActive(true);
    }

    public void EnterCar()
    {
        // The car switch runs 2 s into the 4 s blank screen, so the fade covers it.
        Invoke("SwitchToCar", 2);
        BlankScreenWait(false);
      
    }
    void SwitchToCar()
    {
        // The code after SetActive(false) still runs within this call, so the kids, car and car
        // panel are handled after the player is hidden.
        mainCam.GetComponent<vThirdPersonCamera>().enabled = false;
        mainCam.GetComponent<RCC_Camera>().enabled = true;
        this.gameObject.SetActive(false);
        if (GamePlay.instance.indexLevel == 10 || GamePlay.instance.indexLevel == 13)
        {
            Destroy(kid1);
            Destroy(kid2);
        }
        playerCar.GetComponent<RCC_CarControllerV3>().enabled = true;
        playerCar.GetComponent<RCC_CarControllerV3>().StartEngine();
        // Clearing the constraints frees the car's Rigidbody to move and rotate.
        playerCar.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        GamePlay.instance.WinRcc.SetActive(true);
    }
    void SpawnKids(GameObject boy, GameObject girl, Transform pos1, Transform pos2)
    {
        kid1 = Instantiate(boy, pos1.transform.position, pos1.transform.rotation);
        kid2 = Instantiate(girl, pos2.transform.position, pos2.transform.rotation);
    }


    /// <summary>
    /// Shows levelCams[0] for time seconds, removes both spawned kids, and starts ILevelUp with the
    /// same delay as the camera return.
    /// </summary>
    public void BusLevel(float time)
    {
        iCamSwitchOff(levelCams[0]);
        StartCoroutine(iCamSwitchOn(levelCams[0],time));
        Destroy(kid1);
        Destroy(kid2);

        StartCoroutine(GamePlay.instance.ILevelUp(time));
    }

    /// <summary>
    /// After time seconds, hides the cutscene camera and restores the main camera, both panels and
    /// player input.
    /// </summary>
    public IEnumerator iCamSwitchOn(GameObject camera,float time)
    {
        yield return new WaitForSeconds(time);
        camera.SetActive(false);
        mainCam.SetActive(true);
        GamePlay.instance.WinMain.SetActive(true);
        GamePlay.instance.WinControls.SetActive(true);
        this.GetComponent<vMeleeCombatInput>().lockInput = false;
    }

    /// <summary>
    /// Locks input and hides the main camera and both panels before showing the cutscene camera.
    /// </summary>
    public void iCamSwitchOff(GameObject camera)
    {
        mainCam.SetActive(false);
        this.GetComponent<vMeleeCombatInput>().lockInput = true;
        GamePlay.instance.WinMain.SetActive(false);
        GamePlay.instance.WinControls.SetActive(false);
        camera.SetActive(true);
    }

}
