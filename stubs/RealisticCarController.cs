// Stand-in for Realistic Car Controller: the player's car, its camera and the AI car.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public bool engineRunning;

    public void StartEngine() => engineRunning = true;
}

public class RCC_Camera : MonoBehaviour
{
}

public class RCC_AICarController : MonoBehaviour
{
}
