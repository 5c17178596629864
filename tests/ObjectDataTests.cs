/*
 * Checks that setConnectedNodes picks neighbour nodes by piece type and rotation, using a table of
 * expected results.
 */
using UnityEngine;
using Xunit;

// The engine's state is shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ObjectDataTests
{
    [Fact]
    public void ConnectedNodesFollowTypeAndRotation()
    {
        // Clears the engine's shared scene first, since other tests leave objects in it.
        PlayerLoop.Clear();
        GridDataNode forward = new GridDataNode(null), left = new GridDataNode(null), right = new GridDataNode(null), back = new GridDataNode(null);
        // Type 0 takes a pair of opposite sides, type 1 takes one side that turns left, forward,
        // right, back, and type 2 takes a corner pair; rotation -1 must give the same result as 3.
        var cases = new (int type, int rotation, GridDataNode[] nodes)[]
        {
            (0, 0, new[] { left, right }), (0, 1, new[] { forward, back }), (0, 2, new[] { left, right }), (0, 3, new[] { forward, back }), (0, -1, new[] { forward, back }),
            (1, 0, new[] { left }), (1, 1, new[] { forward }), (1, 2, new[] { right }), (1, 3, new[] { back }), (1, -1, new[] { back }),
            (2, 0, new[] { forward, left }), (2, 1, new[] { forward, right }), (2, 2, new[] { back, right }), (2, 3, new[] { back, left }),
        };
        foreach (var (type, rotation, nodes) in cases)
        {
            ObjectData data = new GameObject("piece").AddComponent<ObjectData>();
            // All cases share the same four neighbour nodes, so the expected arrays are compared
            // node by node.
            data.setValues(0, 0, rotation, type, new GridDataNode(data.gameObject) { forward = forward, left = left, right = right, back = back });
            data.setConnectedNodes();
            Assert.Equal(nodes, data.ConnectedNodes);
        }
    }
}
