/*
 * Moves a cart along a chain of track pieces linked through ObjectData. Pressing B while looking
 * at the cart builds the path, a list of pieces from its origin to the next type 1 piece, and
 * starts it moving. Each frame interpTime runs from 0 to 1 across one segment between consecutive
 * path points: straight motion on ordinary pieces, and a curve plus a 90 degree roll on type 2
 * pieces. Reaching the far end makes it the new origin and stops the cart, and a destroyed piece
 * destroys the cart.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class CartController : MonoBehaviour
{
    public float speed;
    private float firstSpeed;
    private float lastSpeed;
    public Transform CameraTransform;
    private float spawnableDistance = 500f;
    public LayerMask cartObject;
    /// <summary>
    /// Ordered pieces starting at the origin; path[0] must be set through SetPath before BuildPath
    /// or ResetPath run, since both read it.
    /// </summary>
    private List<GameObject> path = new List<GameObject>();
    private bool pathBuilt;
    /// <summary>
    /// Current segment's start and end: the point of path[currentIndex] and of the next piece.
    /// </summary>
    private Vector3[] currentPoints;
    /// <summary>
    /// Rotation at the start of the current segment, the baseline for a corner's roll.
    /// </summary>
    private Quaternion currentRotation;
    private float interpTime;
    private int currentIndex;
    public bool isMoving;

    void Awake()
    {
        currentPoints = new Vector3[2];
        isMoving = false;
        pathBuilt = false;

        // Speeds are in segments per second and are read here only once: with speed 1, the first
        // segment takes 0.5 s, middle ones 1 s and the last 1.5 s.
        firstSpeed = speed * 2f;
        lastSpeed = speed * (2f / 3f);

        interpTime = 0f;
        currentIndex = 0;
    }

    void Start()
    {
        currentRotation = transform.rotation;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.B))
        {
            RaycastHit hit;
            Physics.Raycast(CameraTransform.position, CameraTransform.forward, out hit, spawnableDistance, cartObject);

            // Only a hit on this cart's own collider, within the cartObject layers, starts it.
            if (hit.collider != null && hit.collider.gameObject == this.gameObject)
            {
                if (!pathBuilt)
                {
                    BuildPath();
                }

                // BuildPath leaves pathBuilt false on an incomplete track, so this second check
                // keeps the cart still then.
                if (pathBuilt)
                {
                    isMoving = true;
                }
            }
        }
        if (isMoving)
        {
            // Unity's == treats destroyed objects as null, so removing any track piece mid-run
            // removes the cart.
            if (isPathDamaged())
            {
                Destroy(this.gameObject);
                return;
            }
            
            // With only two pieces, index 0 is also the last segment; the first branch wins, so it
            // runs at firstSpeed.
            if (currentIndex == 0) {
                interpTime += firstSpeed * Time.deltaTime;
            } else if (currentIndex == path.Count - 2) {
                interpTime += lastSpeed * Time.deltaTime;
            } else {
                interpTime += speed * Time.deltaTime;
            }

            // Segment done. A corner is finished to its full 90 degrees, so the next baseline
            // carries no error. Reaching an end piece rebuilds the path from that end and stops the
            // cart, so B must be pressed again to run back.
            if (interpTime > 1f)
            {
                if (path[currentIndex].GetComponent<ObjectData>().objectType == 2) transform.rotation = currentRotation * Quaternion.Euler(0, 0, isPositiveRotation() ? 90 : -90);
                if (path[currentIndex + 1].GetComponent<ObjectData>().objectType == 1)
                {
                    InvertPath();
                    return;
                }

                // Any overshoot above 1 is dropped, so each segment starts exactly at its first
                // point.
                interpTime = 0f;
                currentIndex++;
                currentPoints = GetPointsFromIndex();
                currentRotation = transform.rotation;
            }

            // On a corner the position bends toward the cell centre and the rotation rolls about
            // the cart's own Z axis in step with interpTime.
            if (path[currentIndex].GetComponent<ObjectData>().objectType == 2)
            {
                transform.position = doLerp(currentPoints[0], currentPoints[1], getPivot(path[currentIndex]), interpTime);
                if(isPositiveRotation()) transform.rotation = doRotation(currentRotation, currentRotation * Quaternion.Euler(0, 0, 90), interpTime);
                else transform.rotation = doRotation(currentRotation, currentRotation * Quaternion.Euler(0, 0, -90), interpTime);
            }
            else
            {
                transform.position = doLerp(currentPoints[0], currentPoints[1], null, interpTime);
            }
        }
    }

    bool isPathDamaged()
    {
        foreach (GameObject obj in path)
        {
            if (obj == null)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Chooses the roll direction on a corner. Entry minus centre and centre minus exit are
    /// perpendicular there, so twisting the first by 15 degrees about Y moves their angle to about
    /// 75 or 105 degrees. Example: entry (0,y,1), centre (1,y,1), exit (1,y,2) give (-1,0,0) and
    /// (0,0,-1); after the twist the angle is about 105, so the roll is -90.
    /// </summary>
    bool isPositiveRotation()
    {
        Vector3 alignedPoint = currentPoints[0];
        Vector3 arrivalPoint = currentPoints[1];
        Vector3 pivotPoint = getPivot(path[currentIndex]);

        Vector3 firstDirection = alignedPoint - pivotPoint;
        Vector3 secondDirection = pivotPoint - arrivalPoint;
        firstDirection = Quaternion.Euler(0, 15, 0) * firstDirection;

        if (Vector3.Angle(firstDirection, secondDirection) > 90f) return false;
        return true;
    }

    /// <summary>
    /// Centre of the piece's grid cell; cells are 2 units wide, so gridPosX 3 gives x 7.
    /// </summary>
    Vector3 getPivot(GameObject obj)
    {
        return new Vector3(obj.GetComponent<ObjectData>().gridPosX * 2 + 1, obj.transform.position.y, obj.GetComponent<ObjectData>().gridPosZ * 2 + 1);
    }

    /// <summary>
    /// corner is a boxed Vector3, or null for a straight segment.
    /// </summary>
    Vector3 doLerp(Vector3 start, Vector3 end, object corner, float t)
    {
        return corner == null ? Vector3.Lerp(start, end, t) : QuadraticLerp(start, (Vector3)corner, end, t);
    }

    Quaternion doRotation(Quaternion start, Quaternion end, float t)
    {
        return Quaternion.Lerp(start, end, t);
    }

    /// <summary>
    /// Quadratic Bezier with B as control point; at t 0.5 it gives 0.25A + 0.5B + 0.25C, so a
    /// corner passes inside the cell centre rather than through it.
    /// </summary>
    Vector3 QuadraticLerp(Vector3 A, Vector3 B, Vector3 C, float t)
    {
        Vector3 l1 = Vector3.Lerp(A, B, t);
        Vector3 l2 = Vector3.Lerp(B, C, t);
        return Vector3.Lerp(l1, l2, t);
    }

    /// <summary>
    /// Requires currentIndex + 1 to be a valid path index.
    /// </summary>
    Vector3[] GetPointsFromIndex()
    {
        return new Vector3[] { GameObjectToPoint(path[currentIndex]), GameObjectToPoint(path[currentIndex + 1]) };
    }

    /// <summary>
    /// End pieces map to their cell centre; other pieces map to the midpoint of the cell edge
    /// shared with the previous piece, so consecutive points meet on shared edges. Example: a piece
    /// at grid (3,5) after one at (2,5) gives diff (2,0) and point (6, y, 11). A previous piece not
    /// one cell away logs and yields the zero vector.
    /// </summary>
    Vector3 GameObjectToPoint(GameObject obj)
    {
        int index = path.IndexOf(obj);
        if (index == 0 || index == path.Count - 1)
        {
            return new Vector3(obj.GetComponent<ObjectData>().gridPosX * 2 + 1, obj.transform.position.y, obj.GetComponent<ObjectData>().gridPosZ * 2 + 1);
        }
        Vector2Int currentObject = new Vector2Int(obj.GetComponent<ObjectData>().gridPosX * 2 + 1, obj.GetComponent<ObjectData>().gridPosZ * 2 + 1);
        Vector2Int pastObject = new Vector2Int(path[index - 1].GetComponent<ObjectData>().gridPosX * 2 + 1, path[index - 1].GetComponent<ObjectData>().gridPosZ * 2 + 1);
        Vector2Int diff = currentObject - pastObject;
        if (diff.Equals(new Vector2Int(2, 0)))
        {
            return new Vector3(obj.GetComponent<ObjectData>().gridPosX * 2, obj.transform.position.y, obj.GetComponent<ObjectData>().gridPosZ * 2 + 1);
        }
        else if (diff.Equals(new Vector2Int(-2, 0)))
        {
            return new Vector3(obj.GetComponent<ObjectData>().gridPosX * 2 + 2, obj.transform.position.y, obj.GetComponent<ObjectData>().gridPosZ * 2 + 1);
        }
        else if (diff.Equals(new Vector2Int(0, 2)))
        {
            return new Vector3(obj.GetComponent<ObjectData>().gridPosX * 2 + 1, obj.transform.position.y, obj.GetComponent<ObjectData>().gridPosZ * 2);
        }
        else if (diff.Equals(new Vector2Int(0, -2)))
        {
            return new Vector3(obj.GetComponent<ObjectData>().gridPosX * 2 + 1, obj.transform.position.y, obj.GetComponent<ObjectData>().gridPosZ * 2 + 2);

        }
        Debug.Log("Something went wrong");
        return new Vector3();
    }

    public void BuildPath()
    {
        ResetPath();
        // The Count check stops the origin, itself type 1, from ending the loop at once.
        while (true)
        {
            GameObject lastObj = path[path.Count - 1];

            if (lastObj.GetComponent<ObjectData>().objectType == 1 && path.Count > 1)
            {
                break;
            }

            GameObject nextObj = GetNextInPath(lastObj);

            if (nextObj != null)
            {
                path.Add(nextObj);
            }
            else
            {
                // An incomplete track drops back to just the origin and leaves pathBuilt false.
                ResetPath();
                Debug.LogError("Incomplete Path");
                return;
            }
        }

        currentPoints = GetPointsFromIndex();
        pathBuilt = true;

    }

    /// <summary>
    /// A link counts only if the neighbour also lists this piece's node among its connections. An
    /// end piece has one link; other pieces need both, and take the second when the first link's
    /// piece is already in the path, else the first. Returns null when no link qualifies.
    /// </summary>
    private GameObject GetNextInPath(GameObject currentObject)
    {
        ObjectData objData = currentObject.GetComponent<ObjectData>();

        if (objData.objectType == 1)
        {
            if (objData.ConnectedNodes[0] != null && objData.ConnectedNodes[0].dataObject.GetComponent<ObjectData>().ConnectedNodes.Contains(objData.objectNode))
            {
                return objData.ConnectedNodes[0].dataObject;
            }
        }
        else
        {
            if (objData.ConnectedNodes[0] == null || objData.ConnectedNodes[1] == null)
            {
                return null;
            }
            if (path.Contains(objData.ConnectedNodes[0].dataObject))
            {
                if (objData.ConnectedNodes[1].dataObject.GetComponent<ObjectData>().ConnectedNodes.Contains(objData.objectNode))
                {
                    return objData.ConnectedNodes[1].dataObject;
                }
            }
            else
            {
                if (objData.ConnectedNodes[0].dataObject.GetComponent<ObjectData>().ConnectedNodes.Contains(objData.objectNode))
                {
                    return objData.ConnectedNodes[0].dataObject;
                }
            }
        }
        return null;
    }

    public void ResetPath()
    {
        GameObject origin = path[0];
        SetPath(origin);
    }

    /// <summary>
    /// The far end becomes the new origin, so the next run travels back the other way.
    /// </summary>
    public void InvertPath()
    {
        GameObject origin = path[path.Count - 1];
        SetPath(origin);

    }

    /// <summary>
    /// Also stops the cart and clears progress, so the path must be built again before it can move.
    /// </summary>
    public void SetPath(GameObject initObject)
    {
        path.Clear();
        path.Add(initObject);
        isMoving = false;
        pathBuilt = false;
        interpTime = 0f;
        currentIndex = 0;
    }

    private void DisplayPath()
    {
        foreach (GameObject obj in path)
        {
            Debug.DrawRay(GameObjectToPoint(obj), Vector3.up, Color.cyan, 20f);
        }
    }
}
