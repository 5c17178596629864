/*
 * Drives two HUD icons each frame. The build icon shows the build sprite while spawning, else the
 * break sprite while deleting, else is hidden, so spawning wins when both flags are set. The B
 * icon shows only when the camera ray within 500 units hits a cart on the cart layers that is not
 * moving.
 */
using UnityEngine;
using UnityEngine.UI;

public class HandleGUI : MonoBehaviour
{
    public SpawnObjects spawnScript;

    public Image BuildImage;
    public Sprite buildIcon;
    public Sprite breakIcon;

    public Image BImage;

    public Transform CameraTransform;
    public LayerMask cart;
    float spawnableDistance = 500f;

    void Start()
    {
        BuildImage.enabled = false;
        BImage.enabled = false;
    }

    void Update()
    {
        UpdateBuildIcon();
        UpdateBIcon();
    }

    void UpdateBuildIcon()
    {
        if (spawnScript.isSpawning)
        {
            BuildImage.enabled = true;
            BuildImage.sprite = buildIcon;
        }
        else if (spawnScript.isDeleting)
        {
            BuildImage.enabled = true;
            BuildImage.sprite = breakIcon;
        }
        else
        {
            BuildImage.enabled = false;
        }
    }

    void UpdateBIcon()
    {
        RaycastHit hit;
        Physics.Raycast(CameraTransform.position, CameraTransform.forward, out hit, spawnableDistance, cart);
        if (hit.collider == null)
        {
            BImage.enabled = false;
            return;
        }
        GameObject gameObj = hit.transform.gameObject;
        // Anything on the cart layers is expected to carry a CartController.
        if (gameObj.GetComponent<CartController>().isMoving)
        {
            BImage.enabled = false;
            return;
        }

        BImage.enabled = true;
    }
}
