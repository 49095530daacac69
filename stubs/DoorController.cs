// Stand-in for the door asset's DoorController.
using UnityEngine;

public class DoorController : MonoBehaviour
{
    public bool closedDoor = true;
    public bool breakDoorForward;
    public bool breakDoorBackward;

    public void DoorSound() => GetComponent<AudioSource>().Play();
}
