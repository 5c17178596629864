/*
 * Fires the animator's "SwingArm" trigger on each frame the left mouse button is first pressed.
 */
using UnityEngine;

public class AnimateArm : MonoBehaviour
{
    private Animator animator;

    void Start()
    {
        animator = GetComponent<Animator>();
    }
    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            animator.SetTrigger("SwingArm");
        }

    }
}
