/*
 * Spawns and removes carts where the camera looks. C places a cart at the centre of a looked-at
 * type 1 piece on the placedObject layers, turned like that piece, with that piece as its path
 * origin. V removes the hit object, checked on all layers, only if it is named "cart(Clone)", the
 * name Unity gives an instance of an object named "cart".
 */
using UnityEngine;

public class CartSpawner : MonoBehaviour
{
    public Transform CameraTransform;
    public GameObject Cart;
    private float spawnableDistance = 500f;
    public LayerMask placedObject;

    void Start()
    {

    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.C))
        {
            SpawnCart();
        }
        if (Input.GetKeyDown(KeyCode.V))
        {
            DeleteCart();
        }
    }

    void SpawnCart()
    {
        RaycastHit hit;
        Physics.Raycast(CameraTransform.position, CameraTransform.forward, out hit, spawnableDistance, placedObject);
        if (hit.collider == null)
        {
            return;
        }
        GameObject gameObj = hit.transform.gameObject;
        if (gameObj.GetComponent<ObjectData>().objectType == 1)
        {
            Vector3 pos = new Vector3(gameObj.GetComponent<ObjectData>().gridPosX * 2 + 1, gameObj.transform.position.y, gameObj.GetComponent<ObjectData>().gridPosZ * 2 + 1);
            GameObject newCart = Instantiate(Cart, pos, gameObj.transform.rotation);
            // The instance is activated explicitly, so the Cart source object may be kept
            // inactive.
            newCart.SetActive(true);
            newCart.GetComponent<CartController>().SetPath(gameObj);
        }
    }

    void DeleteCart()
    {
        RaycastHit hit;
        Physics.Raycast(CameraTransform.position, CameraTransform.forward, out hit, spawnableDistance);
        if (hit.collider == null)
        {
            return;
        }
        if (hit.collider.gameObject.name == "cart(Clone)")
        {
            Destroy(hit.transform.gameObject);
        }
    }
}
