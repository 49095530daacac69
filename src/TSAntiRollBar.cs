/*
 * Each physics step pushes the two wheels with equal, opposite forces proportional to their
 * compression difference times coefficient.
 */
using UnityEngine;

public class TSAntiRollBar : MonoBehaviour {
    public TSSimpleCar_Wheel wheel1;
    public TSSimpleCar_Wheel wheel2;

    public float coefficient = 6000f;

    void FixedUpdate()
    {
        float antiRollBarForce = (wheel1.compression - wheel2.compression) * coefficient;
        wheel1.AntiRollBarForce = antiRollBarForce;
        wheel2.AntiRollBarForce = -antiRollBarForce;
    }
}
