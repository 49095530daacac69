// Stand-in for Invector's third-person character controller: only what the scripts call.
using UnityEngine;

namespace Invector.CharacterController
{
    public class vMeleeManager : MonoBehaviour
    {
        public GameObject rightWeapon;

        public void SetRightWeapon(GameObject weapon) => rightWeapon = weapon;
    }

    public class vMeleeCombatInput : MonoBehaviour
    {
        public bool lockInput;
        public vInput horizontalInput = new vInput();
        public vInput verticallInput = new vInput();
    }

    /// <summary>
    /// One input axis, read only while useInput is on.
    /// </summary>
    public class vInput
    {
        public bool useInput = true;
    }

    public class vThirdPersonCamera : MonoBehaviour
    {
    }
}
