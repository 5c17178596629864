/*
 * Spins this object around its own axes every frame at Speed degrees per second on each enabled
 * axis; scaling by frame time keeps the spin rate independent of frame rate.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour
{
    public float Speed = 5f;
    public bool RotateOnX = true;
    public bool RotateOnY = true;
    public bool RotateOnZ = true;

    void Update()
    {
        Vector3 RotateDirection = Vector3.one * Speed;

        //SETTINGS TO OVERRIDE ROTATION ON AXIS
        if (RotateOnX == false) { RotateDirection.x = 0f; }
        if (RotateOnY == false) { RotateDirection.y = 0f; }
        if (RotateOnZ == false) { RotateDirection.z = 0f; }

        transform.Rotate(RotateDirection * Time.deltaTime);
    }
}
