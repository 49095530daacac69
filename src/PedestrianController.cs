/*
 * Drives a pedestrian's Animator from traffic AI output: Start hooks two TSTrafficAI delegates,
 * OnAIUpdate stores the AI's throttle, brake and steering, Update feeds them to Locomotion each
 * frame, and UpdateSpeed reports the rigidbody's velocity along the pedestrian's forward axis back
 * to the AI.
 */
using UnityEngine;

public class PedestrianController : MonoBehaviour {
   
    protected Animator animator;
    private float speed;
    public float direction;
    private Locomotion locomotion;
    private Rigidbody body;

    private void Start()
    {
        body = GetComponent<Rigidbody>();
        // Get components.
        animator = GetComponent<Animator>();

        // Setup locomotion.
        locomotion = new Locomotion(animator);

        TSTrafficAI trafficAI = GetComponent<TSTrafficAI>();
        trafficAI.OnUpdateAI = OnAIUpdate;
        trafficAI.UpdateCarSpeed = UpdateSpeed;
    }

    void UpdateSpeed(out float carSpeed)
    {
        // Reports the speed along the pedestrian's facing.
        carSpeed = transform.InverseTransformDirection(body.velocity).z;
    }

    void OnAIUpdate(float steering, float brake, float throttle, bool isUpSideDown)
    {
        // Brake is subtracted from throttle and the result is held to 0..1: throttle 0.8 with
        // brake 0.3 gives 0.5, and any brake above throttle gives 0.
        speed = Mathf.Clamp01(throttle - brake);
        direction = steering;
    }

    void Update()
    {
        if (animator)
        {
            // Rotation is frozen again on any frame where the constraints differ, so the Rigidbody
            // cannot tip the character over.
            if (body.constraints != RigidbodyConstraints.FreezeRotation)
            {
                body.constraints = RigidbodyConstraints.FreezeRotation;
            }

            // Update animator with movement values.
            locomotion.Do(speed, 45.0f * direction);
        }
    }
}
