/*
 * Finds a route between two tiles on the grid held by TileManager2.instance. FindPath allocates a
 * node grid the size of the map for each call. Search then walks depth-first from the start,
 * trying walkable neighbours in order of totalCost and recursing until one lands on the end tile.
 * Parent links set in GetAdjacentWalkableNodes are followed back to build the result, and all
 * three fields hold only the latest search's state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PathFinder
{
    private Node startNode;
    private Node endNode;
    private Node[,] reservedNode;

    public PathFinder() { }

    public List<TileData> FindPath (TileData startTile, TileData endTile)
    {
        // Nodes are cached by grid position for this call only; a null entry means the tile has
        // not been reached yet.
        reservedNode = new Node[TileManager2.instance.tilesData.width,TileManager2.instance.tilesData.height];
        endNode = new Node(endTile, endTile.x, endTile.z);
        startNode = new Node(startTile, endTile.x, endTile.z);
        reservedNode[startTile.x, startTile.z] = startNode;
        startNode.state = Node.State.open;
        List<TileData> path = new List<TileData>();
        var success = Search(startNode);
        if (success) {
            // Follows parent links back from the end node and stops at the parentless start, so
            // the start tile is left out. The list runs from the first step to the end tile, and a
            // failed search returns it empty.
            for (var node = endNode; node.parentNode != null; node = node.parentNode) {
                path.Add(node.tile);
            }
            path.Reverse();
        }
        return path;
    }

    private bool Search (Node currentNode)
    {
        // Closing the node before expanding it stops the recursion from coming back to it through
        // a neighbour.
        currentNode.state = Node.State.closed;
        var nextNodes = GetAdjacentWalkableNodes(currentNode);
        nextNodes.Sort((Node node1, Node node2) => node1.totalCost.CompareTo(node2.totalCost));
        foreach (var nextNode in nextNodes) {
            // Stops at the first neighbour on the end coordinates. endNode is replaced by that
            // neighbour so that its parent chain leads back to the start.
            if (nextNode.tile.x == endNode.tile.x && nextNode.tile.z == endNode.tile.z) {
                endNode = nextNode;
                return true;
            }
            else {
                if (Search(nextNode)) // Note: Recurses back into Search(Node)
                    return true;
            }
        }
        return false;
    }

    private List<Node> GetAdjacentWalkableNodes (Node fromNode)
    {
        List<Node> walkableNodes = new List<Node>();
        IntVector2[] nextLocations = GetAdjacentLocations(fromNode.tile.x, fromNode.tile.z);

        foreach (var location in nextLocations) {
            
            // Skips locations off the map, such as x = -1 beside the first column.
            if (location.x < 0 || location.x >= TileManager2.instance.tilesData.width || location.z < 0 || location.z >= TileManager2.instance.tilesData.height)
                continue;

            Node node = reservedNode[location.x, location.z];
            if (node == null)
                node = reservedNode[location.x, location.z] = new Node(TileManager2.instance.GetTile(location.x, location.z), endNode.tile.x, endNode.tile.z);
            
            if (!node.walkable)
                continue;
            
            if (node.state == Node.State.closed)
                continue;

            // A neighbour already opened by another branch is offered again only when reaching it
            // from here costs less than its stored fromStartCost.
            if (node.state == Node.State.open) {
                float traversalCost = Node.GetTraversalCost(node.tile.x, node.tile.z, node.parentNode.tile.x, node.parentNode.tile.z);
                float gTemp = fromNode.fromStartCost + traversalCost;
                if (gTemp < node.fromStartCost) {
                    node.parentNode = fromNode;
                    walkableNodes.Add(node);
                }
            }
            else {
                node.parentNode = fromNode;
                node.state = Node.State.open;
                walkableNodes.Add(node);
            }
        }

        return walkableNodes;
    }

    /// <summary>
    /// Four-way neighbours in the order x-1, z+1, x+1, z-1, with no diagonals.
    /// </summary>
    static IntVector2[] GetAdjacentLocations(int x, int z)
    {
        return new IntVector2[]
            {
                new IntVector2(x-1, z),
                new IntVector2(x, z+1),
                new IntVector2(x+1, z),
                new IntVector2(x, z-1)
            };
    }
}
