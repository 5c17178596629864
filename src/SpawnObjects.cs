/*
 * Lets the player place and remove grid-snapped pieces by aiming the camera at the ground. Each
 * frame Update reads keys 1 and 2 to switch between spawn and delete modes and the scroll wheel to
 * choose among three prefabs, then runs the active mode. Spawn mode snaps the camera's ground hit
 * to a cell, moves a hologram there, and on click copies a rotated template and links it to pieces
 * in the four adjacent cells through GridDataNode links. Delete mode overlays a delete hologram on
 * the aimed piece and, on click, unlinks and destroys it. Both modes share the selection, rotation
 * and clone pair.
 */
using System;
using UnityEngine;

public class SpawnObjects : MonoBehaviour
{
    public Transform CameraPos;
    /// <summary>
    /// whatIsGround filters the camera ray that finds the aimed cell; placedObject filters the
    /// short probes that look for already-placed pieces inside a cell.
    /// </summary>
    public LayerMask whatIsGround, placedObject;
    float spawnableDistance = 500f;

    public GameObject Rail, RailHolo, IO, IOHolo, RailEdge, RailEdgeHolo;
    public float gridSize;

    /// <summary>
    /// Static so the array field initializers below can use it; it must match the three entries
    /// Start fills, since cycleObjects wraps at this count.
    /// </summary>
    static int objectCount = 3;
    GameObject[] gameObjects = new GameObject[objectCount];
    GameObject[] gameHolos = new GameObject[objectCount];

    GameObject Object, ObjectHolo, ObjectClone, ObjectHoloClone;
    /// <summary>
    /// objectRotation counts quarter turns and is kept in 0–3 by mod; objectSelection indexes both
    /// gameObjects and gameHolos.
    /// </summary>
    int objectRotation, objectSelection;

    public Material HologramMaterial, HologramDeleteMaterial;

    public bool isSpawning, isDeleting;

    // Start is called before the first frame update
    void Start()
    {
        isSpawning = false;
        isDeleting = false;

        objectSelection = 0;
        objectRotation = 0;

        gameObjects[0] = Rail;
        gameObjects[1] = IO;
        gameObjects[2] = RailEdge;

        gameHolos[0] = RailHolo;
        gameHolos[1] = IOHolo;
        gameHolos[2] = RailEdgeHolo;

        Object = gameObjects[objectSelection];
        ObjectHolo = gameHolos[objectSelection];

        // Both clones start parked at y -5000, out of sight; ObjectClone is never moved into view
        // but serves as the rotated template each placed piece is copied from.
        ObjectClone = Instantiate(Object, new Vector3(0, -5000, 0), Object.transform.rotation);
        ObjectHoloClone = Instantiate(ObjectHolo, new Vector3(0, -5000, 0), Object.transform.rotation);
    }

    // Update is called once per frame
    void Update()
    {
        toggleToolSelection();
        cycleObjects();

        // spawnObject must run before rotateObject, because spawnObject resets the hologram to the
        // snapped cell corner each frame and rotateObject then adds the per-rotation offset on
        // top.
        if(isSpawning)
        {
            spawnObject();
            rotateObject();
        }

        if(isDeleting)
        {
            deleteObject();
        }
    }

    private void cycleObjects()
    {
        // Scrolling up steps back through the list and scrolling down steps forward, both
        // wrapping; e.g. from 0, scrolling up gives -1, which wraps to 2.
        if(Input.GetAxis("Mouse ScrollWheel") > 0f)
        {
            objectSelection--;
            if(objectSelection == -1)
            {
                objectSelection = objectCount - 1;
            }
        }
        else if (Input.GetAxis("Mouse ScrollWheel") < 0f)
        {
            objectSelection++;
            if(objectSelection == objectCount)
            {
                objectSelection = 0;
            }
        }

        // Any scroll step, in either mode, rebuilds both clones for the new selection and resets
        // rotation to 0.
        if(Input.GetAxis("Mouse ScrollWheel") != 0)
        {
            resetObjectClones();
        }

    }

    private void resetObjectClones()
    {
        objectRotation = 0;

        Object = gameObjects[objectSelection];
        ObjectHolo = gameHolos[objectSelection];

        // The old clones are destroyed before new ones replace them, so the previous pair does not
        // linger.
        Destroy(ObjectClone);
        ObjectClone = null;
        Destroy(ObjectHoloClone);
        ObjectHoloClone = null;

        ObjectClone = Instantiate(Object, new Vector3(0, -5000, 0), Object.transform.rotation);
        ObjectHoloClone = Instantiate(ObjectHolo, new Vector3(0, -5000, 0), Object.transform.rotation);
    }

    void toggleToolSelection()
    {
        // Key 1 toggles spawn mode and always leaves delete mode; entering spawn restarts from the
        // first object with no rotation.
        if(Input.GetKeyDown(KeyCode.Alpha1))
        {
            if (isSpawning)
            {
                ObjectHoloClone.GetComponent<Renderer>().enabled = false;
            }
            else
            {
                ObjectHoloClone.GetComponent<Renderer>().enabled = true;
                ObjectHoloClone.GetComponent<Renderer>().material = HologramMaterial;
                ObjectHoloClone.transform.rotation = Object.transform.rotation;
                objectRotation = 0;
                objectSelection = 0;
                resetObjectClones();
            }

            isSpawning = !isSpawning;
            
            if(isDeleting)
            {
                isDeleting = false;
            }
        }

        // Key 2 toggles delete mode and always leaves spawn mode, hiding the hologram whenever
        // either mode is left.
        if(Input.GetKeyDown(KeyCode.Alpha2))
        {
            isDeleting = !isDeleting;

            if(!isDeleting)
            {
                ObjectHoloClone.GetComponent<Renderer>().enabled = false;
            }

            if(isSpawning)
            {
                isSpawning = false;
                ObjectHoloClone.GetComponent<Renderer>().enabled = false;
            }
        }
    }

    void spawnObject()
    {
        RaycastHit hit;

        bool found = Physics.Raycast(CameraPos.position, CameraPos.forward, out hit, spawnableDistance, whatIsGround);

        // Floor-snaps to the cell's lower corner on x and z while keeping the hit height; e.g.
        // with gridSize 2, x 5.3 gives floor(2.65) = 2, so 4, and x -0.5 gives -2.
        ObjectHoloClone.transform.position = new Vector3(Mathf.Floor(hit.point.x / gridSize) * gridSize, hit.point.y, Mathf.Floor(hit.point.z / gridSize) * gridSize);
        Vector3 cloneObjectPosition = new Vector3(Mathf.Floor(hit.point.x / gridSize) * gridSize, hit.point.y, Mathf.Floor(hit.point.z / gridSize) * gridSize);

        Vector3 initialClonePos = cloneObjectPosition;
        // The placement position is shifted from that corner by one cell in z (rotation 0), in x
        // and z (1) or in x (2); rotation 3 uses the corner itself. rotateObject applies the same
        // shift to the hologram.
        if(objectRotation == 0)
        {
            cloneObjectPosition = new Vector3(cloneObjectPosition.x, cloneObjectPosition.y, cloneObjectPosition.z + gridSize);
        }
        else if(objectRotation == 1)
        {
            cloneObjectPosition = new Vector3(cloneObjectPosition.x + gridSize, cloneObjectPosition.y, cloneObjectPosition.z + gridSize);
        }
        else if (objectRotation == 2)
        {
            cloneObjectPosition = new Vector3(cloneObjectPosition.x + gridSize, cloneObjectPosition.y, cloneObjectPosition.z);
        }

        // Without ground in range there is no cell, so the hologram hides and nothing is placed.
        if (!found) ObjectHoloClone.GetComponent<Renderer>().enabled = false;
        else if (isGridSpotFree(hit) && Input.GetMouseButtonDown(0))
        {
            // Placement needs a left click on a cell whose probe finds no placed piece;
            // isGridSpotFree also shows or hides the hologram as a side effect.
            InstantiateNewObject(cloneObjectPosition, initialClonePos);
        }
    }

    void InstantiateNewObject(Vector3 objectClonePosition, Vector3 initialClonePos)
    {
        // Undoes spawnObject's rotation shift to get back to the cell corner, then divides by
        // gridSize for integer cell indices; e.g. gridSize 2, rotation 1, position (6, y, 10)
        // gives corner (4, 8), then cell (2, 4). The int casts truncate any fraction.
        int xVal = 0, zVal = 0;
        if (objectRotation == 0)
        {
            xVal = (int)objectClonePosition.x;
            zVal = (int)(objectClonePosition.z) - (int)(gridSize);
        }
        else if (objectRotation == 1)
        {
            xVal = (int)objectClonePosition.x - (int)(gridSize);
            zVal = (int)(objectClonePosition.z) - (int)(gridSize);
        }
        else if (objectRotation == 2)
        {
            xVal = (int)(objectClonePosition.x) - (int)(gridSize);
            zVal = (int)(objectClonePosition.z);
        }
        else if (objectRotation == 3)
        {
            xVal = (int)(objectClonePosition.x);
            zVal = (int)(objectClonePosition.z);
        }
        xVal = xVal / (int)(gridSize);
        zVal = zVal / (int)(gridSize);

        // Copying ObjectClone gives the new piece the template's current rotation; its ObjectData
        // receives the cell indices, rotation, selection index and a new GridDataNode built from
        // the object.
        GameObject newObj = Instantiate(ObjectClone, objectClonePosition, ObjectClone.transform.rotation);
        newObj.GetComponent<ObjectData>().setValues(xVal, zVal, objectRotation, objectSelection, new GridDataNode(newObj));

        RaycastHit newHit;
        // Four probes look for placed pieces in the adjacent cells; this one starts at the corner
        // of the cell one step in +z. Each starts 0.01 inside the corner and 0.03 above the hit
        // height and runs diagonally for about 1.66 units. A hit links both nodes and refreshes
        // the neighbour through setConnectedNodes.
        Physics.Raycast(new Vector3(initialClonePos.x + 0.01f, initialClonePos.y + 0.03f, initialClonePos.z + (gridSize) + 0.01f), new Vector3(1f, 0, 1f), out newHit, (float)(Math.Sqrt(Math.Sqrt(2) + Math.Sqrt(2)) - .02), placedObject);
        if (newHit.collider != null)
        {
            newObj.GetComponent<ObjectData>().objectNode.forward = newHit.collider.gameObject.GetComponent<ObjectData>().objectNode;
            newHit.collider.gameObject.GetComponent<ObjectData>().objectNode.back = newObj.GetComponent<ObjectData>().objectNode;
            newHit.collider.gameObject.GetComponent<ObjectData>().setConnectedNodes();
        }

        // Clears this probe's result before the next probe.
        newHit = new RaycastHit();

        // The cell one step in -x: a piece found there becomes left, and this node becomes its
        // right.
        Physics.Raycast(new Vector3(initialClonePos.x - gridSize + 0.01f, initialClonePos.y + 0.03f, initialClonePos.z + 0.01f), new Vector3(1, 0, 1), out newHit, (float)(Math.Sqrt(Math.Sqrt(2) + Math.Sqrt(2)) - .02), placedObject);
        if(newHit.collider != null)
        {
            newObj.GetComponent<ObjectData>().objectNode.left = newHit.collider.gameObject.GetComponent<ObjectData>().objectNode;
            newHit.collider.gameObject.GetComponent<ObjectData>().objectNode.right = newObj.GetComponent<ObjectData>().objectNode;
            newHit.collider.gameObject.GetComponent<ObjectData>().setConnectedNodes();
        }

        newHit = new RaycastHit();

        // The cell one step in +x: a piece found there becomes right, and this node becomes its
        // left.
        Physics.Raycast(new Vector3(initialClonePos.x + gridSize + 0.01f, initialClonePos.y + 0.03f, initialClonePos.z + 0.01f), new Vector3(1, 0, 1), out newHit, (float)(Math.Sqrt(Math.Sqrt(2) + Math.Sqrt(2)) - .02), placedObject);
        if(newHit.collider != null)
        {
            newObj.GetComponent<ObjectData>().objectNode.right = newHit.collider.gameObject.GetComponent<ObjectData>().objectNode;
            newHit.collider.gameObject.GetComponent<ObjectData>().objectNode.left = newObj.GetComponent<ObjectData>().objectNode;
            newHit.collider.gameObject.GetComponent<ObjectData>().setConnectedNodes();
        }

        newHit = new RaycastHit();

        // The cell one step in -z: a piece found there becomes back, and this node becomes its
        // forward.
        Physics.Raycast(new Vector3(initialClonePos.x + 0.01f, initialClonePos.y + 0.03f, initialClonePos.z - gridSize + 0.01f), new Vector3(1, 0, 1), out newHit, (float)(Math.Sqrt(Math.Sqrt(2) + Math.Sqrt(2)) - .02), placedObject);
        if (newHit.collider != null)
        {
            newObj.GetComponent<ObjectData>().objectNode.back = newHit.collider.gameObject.GetComponent<ObjectData>().objectNode;
            newHit.collider.gameObject.GetComponent<ObjectData>().objectNode.forward = newObj.GetComponent<ObjectData>().objectNode;
            newHit.collider.gameObject.GetComponent<ObjectData>().setConnectedNodes();
        }

        // The new node refreshes last, after all four of its links are set.
        newObj.GetComponent<ObjectData>().setConnectedNodes();
    }


    /// <summary>
    /// RaycastHit is a struct passed by value, so reusing hit as the out parameter leaves the
    /// caller's copy unchanged. The same diagonal probe as in InstantiateNewObject checks the aimed
    /// cell; a free cell shows the hologram and an occupied one hides it.
    /// </summary>
    bool isGridSpotFree(RaycastHit hit)
    {
        Physics.Raycast(new Vector3(Mathf.Floor(hit.point.x / gridSize) * gridSize + 0.01f, hit.point.y + 0.03f, Mathf.Floor(hit.point.z / gridSize) * gridSize + 0.01f), new Vector3(1, 0, 1), out hit, (float)(Math.Sqrt(Math.Sqrt(2) + Math.Sqrt(2)) - .02), placedObject);
        if (hit.collider == null)
        {
            ObjectHoloClone.GetComponent<Renderer>().enabled = true;
        }
        else
        {
            ObjectHoloClone.GetComponent<Renderer>().enabled = false;
        }
        return hit.collider == null;
    }

    void rotateObject()
    {
        if (Input.GetKeyDown(KeyCode.R))
        {
            // Both clones turn 90° about local z, so the next placed copy inherits the turn; mod
            // keeps the count in 0–3, e.g. 3 + 1 becomes 0.
            ObjectClone.transform.Rotate(new Vector3(0, 0, 90));
            ObjectHoloClone.transform.Rotate(new Vector3(0,0,90));
            objectRotation = mod(objectRotation + 1, 4);
        }
        // Runs every frame, not only when R is pressed, because spawnObject puts the hologram back
        // on the corner each frame.
        if(objectRotation == 0)
        {
            ObjectHoloClone.transform.position = new Vector3(ObjectHoloClone.transform.position.x, ObjectHoloClone.transform.position.y, ObjectHoloClone.transform.position.z + gridSize);
        }
        if (objectRotation == 1)
        {
            ObjectHoloClone.transform.position = new Vector3((ObjectHoloClone.transform.position.x + gridSize), ObjectHoloClone.transform.position.y, (ObjectHoloClone.transform.position.z + gridSize));
        }
        if (objectRotation == 2)
        {
            ObjectHoloClone.transform.position = new Vector3(ObjectHoloClone.transform.position.x + gridSize, ObjectHoloClone.transform.position.y, ObjectHoloClone.transform.position.z);
        }
    }

    void deleteObject()
    {
        RaycastHit hit;

        // Finds the aimed cell the same way spawnObject does, then probes that cell for a placed
        // piece.
        bool found = Physics.Raycast(CameraPos.position, CameraPos.forward, out hit, spawnableDistance, whatIsGround);
        
        Vector3 deletePos = new Vector3(Mathf.Floor(hit.point.x / gridSize) * gridSize + 0.01f, hit.point.y + 0.03f, Mathf.Floor(hit.point.z / gridSize) * gridSize + 0.01f);

        // Reset so that from here on hit can hold only a placedObject result, never the ground
        // hit.
        hit = new RaycastHit();

        // Without ground in range the probe is skipped, so nothing is marked or deleted.
        if (found) Physics.Raycast(deletePos, new Vector3(1f, 0, 1f), out hit, (float)(Math.Sqrt(Math.Sqrt(2) + Math.Sqrt(2)) - .02), placedObject);

        // Runs every frame, so the delete hologram follows whichever piece is aimed at.
        deletionHologram(hit);

        if (Input.GetMouseButtonDown(0) && hit.collider != null)
        {
            // Clear each neighbour's link back to this node, and refresh its ConnectedNodes, before
            // destroying it.
            GridDataNode neighbour = hit.transform.gameObject.GetComponent<ObjectData>().objectNode.forward;
            if (neighbour != null)
            {
                neighbour.back = null;
                neighbour.dataObject.GetComponent<ObjectData>().setConnectedNodes();
            }
            neighbour = hit.transform.gameObject.GetComponent<ObjectData>().objectNode.left;
            if (neighbour != null)
            {
                neighbour.right = null;
                neighbour.dataObject.GetComponent<ObjectData>().setConnectedNodes();
            }
            neighbour = hit.transform.gameObject.GetComponent<ObjectData>().objectNode.right;
            if (neighbour != null)
            {
                neighbour.left = null;
                neighbour.dataObject.GetComponent<ObjectData>().setConnectedNodes();
            }
            neighbour = hit.transform.gameObject.GetComponent<ObjectData>().objectNode.back;
            if (neighbour != null)
            {
                neighbour.forward = null;
                neighbour.dataObject.GetComponent<ObjectData>().setConnectedNodes();
            }
            Destroy(hit.transform.gameObject);
        }
    }

    void deletionHologram(RaycastHit hit)
    {
        if (hit.collider != null)
        {
            Vector3 spawnPos = hit.transform.position;
            Quaternion spawnRot = hit.transform.rotation;

            // objectType indexes gameObjects, so the selection switches to the hovered piece's
            // type, and the clones are rebuilt on every frame the piece stays aimed at.
            objectSelection = hit.collider.gameObject.GetComponent<ObjectData>().objectType;
            resetObjectClones();

            //PLACE CLONE WHERE HIT.TRANSFORM.POSITION IS
            ObjectHoloClone.GetComponent<Renderer>().enabled = true;
            ObjectHoloClone.GetComponent<Renderer>().material = HologramDeleteMaterial;
            // The hologram takes the piece's own position and rotation, so it overlays the piece
            // exactly, drawn in the delete material.
            ObjectHoloClone.transform.position = spawnPos;
            ObjectHoloClone.transform.rotation = spawnRot;
        }
        else
        {
            // With no piece aimed at, the hologram hides.
            ObjectHoloClone.GetComponent<Renderer>().enabled = false;
        }
    }

    int mod(int x, int m)
    {
        // C#'s % keeps the sign of x, so adding m before the second % maps negatives into range:
        // mod(-1, 4) = (-1 + 4) % 4 = 3.
        return (x % m + m) % m;
    }
}
