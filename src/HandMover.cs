/*
 * Keeps this object on the player each frame, half a unit higher, turned to match the orientation
 * transform.
 */
using UnityEngine;

public class HandMover : MonoBehaviour
{
    public Transform orientation;
    public Transform playerPosition;
    public float rotationDifference;
    public float rotationSpeed;

    bool isAnimating;
    float amountRotated;
    // Update is called once per frame
    void Update()
    {
        Vector3 position = playerPosition.position;
        transform.rotation = orientation.rotation;
        transform.position = new Vector3(position.x, position.y + 0.5f, position.z);
    }
}
