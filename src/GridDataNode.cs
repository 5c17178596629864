/*
 * Node in the grid graph holding a placed piece and links to its four neighbours, which ObjectData
 * reads to set its connections.
 */
using UnityEngine;

public class GridDataNode
{
    public GameObject dataObject {
        get;
        set;
    }
    public GridDataNode forward;
    public GridDataNode left;
    public GridDataNode right;
    public GridDataNode back;

    public GridDataNode(GameObject dataObject)
    {
        this.dataObject = dataObject;
    }

    public override string ToString()
    {
        return "I exist";
    }
}
