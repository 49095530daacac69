// Stand-in for Locomotion, from Unity's Mecanim locomotion sample.
using UnityEngine;

public class Locomotion
{
    private Animator animator;

    public Locomotion(Animator animator)
    {
        this.animator = animator;
    }

    public void Do(float speed, float direction)
    {
        animator.SetFloat("Speed", speed);
        animator.SetFloat("Direction", direction);
    }
}
