/*
 * Snaps this object to the player's position every frame; rotation is left alone.
 */
using UnityEngine;

public class MoveCamera : MonoBehaviour
{
    public Transform playerPosition;

    void Update()
    {
        transform.position = playerPosition.position;
    }
}
