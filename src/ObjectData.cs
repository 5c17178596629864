/*
 * Grid data for one placed track piece: its cell, rotation, type and graph node, plus the nodes it
 * connects to. setValues must run first, since it sizes ConnectedNodes with one slot for type 1
 * and two otherwise. setConnectedNodes then copies the node's neighbour links, so those links
 * should be set before it is called; a missing neighbour leaves a null slot. The cart code reads
 * these values to build and follow paths.
 */
using UnityEngine;

public class ObjectData : MonoBehaviour
{
    [HideInInspector]
    public int gridPosX;
    [HideInInspector]
    public int gridPosZ;
    [HideInInspector]
    public int objectRotation;
    [HideInInspector]
    public int objectType;
    [HideInInspector]
    public GridDataNode objectNode;
    [HideInInspector]
    public GridDataNode[] ConnectedNodes;

    public void setValues(int gridPosX, int gridPosZ, int objectRotation, int objectType, GridDataNode objectNode)
    {
        this.gridPosX = gridPosX;
        this.gridPosZ = gridPosZ;
        this.objectRotation = objectRotation;
        this.objectType = objectType;
        this.objectNode = objectNode;
        ConnectedNodes = new GridDataNode[objectType == 1 ? 1 : 2];
    }

    public void setConnectedNodes()
    {
        // Type 0 links opposite sides, type 1 one side, type 2 two adjacent sides; any other type
        // leaves the slots null.
        switch (objectType)
        {
            case 0:
                // mod keeps negative rotations in range, so -1 counts as odd and gives forward and
                // back.
                if (mod(objectRotation, 2) == 0)
                {
                    ConnectedNodes[0] = objectNode.left;
                    ConnectedNodes[1] = objectNode.right;
                }
                else
                {
                    ConnectedNodes[0] = objectNode.forward;
                    ConnectedNodes[1] = objectNode.back;
                }
                break;
            case 1:
                if (objectRotation == 0)
                {
                    ConnectedNodes[0] = objectNode.left;
                }
                else if (objectRotation == 1)
                {
                    ConnectedNodes[0] = objectNode.forward;
                }
                else if (objectRotation == 2)
                {
                    ConnectedNodes[0] = objectNode.right;
                }
                else
                {
                    // Any rotation other than 0, 1 or 2, negatives included, falls here.
                    ConnectedNodes[0] = objectNode.back;
                }
                break;
            case 2:
                if (objectRotation == 0)
                {
                    ConnectedNodes[0] = objectNode.forward;
                    ConnectedNodes[1] = objectNode.left;
                }
                else if (objectRotation == 1)
                {
                    ConnectedNodes[0] = objectNode.forward;
                    ConnectedNodes[1] = objectNode.right;
                }
                else if (objectRotation == 2)
                {
                    ConnectedNodes[0] = objectNode.back;
                    ConnectedNodes[1] = objectNode.right;
                }
                else
                {
                    ConnectedNodes[0] = objectNode.back;
                    ConnectedNodes[1] = objectNode.left;
                }
                break;
        }
    }

    /// <summary>
    /// Remainder that is never negative for positive m: mod(-3, 2) is (-1 + 2) % 2 = 1.
    /// </summary>
    private int mod(int x, int m)
    {
        return (x % m + m) % m;
    }

}
