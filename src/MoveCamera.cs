using UnityEngine;

public class MoveCamera : MonoBehaviour
{
    public Transform playerPosition;

    void Update()
    {
        // Copies position only and leaves rotation alone.
        transform.position = new Vector3(playerPosition.position.x, playerPosition.position.y, playerPosition.position.z);
    }
}
