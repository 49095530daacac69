// Stand-in for iTS, the traffic system: its AI's callbacks and its simple car wheel.
using UnityEngine;

public class TSTrafficAI : MonoBehaviour
{
    public delegate void UpdateAI(float steering, float brake, float throttle, bool isUpSideDown);
    public delegate void CarSpeed(out float speed);

    public UpdateAI OnUpdateAI;
    public CarSpeed UpdateCarSpeed;

    /// <summary>
    /// What the AI drives with, and the speed the agent last reported.
    /// </summary>
    public float steering, brake, throttle, currentSpeed;

    void FixedUpdate()
    {
        UpdateCarSpeed?.Invoke(out currentSpeed);
        OnUpdateAI?.Invoke(steering, brake, throttle, false);
    }
}

public class TSSimpleCar_Wheel : MonoBehaviour
{
    public float compression;
    public float AntiRollBarForce;
}
