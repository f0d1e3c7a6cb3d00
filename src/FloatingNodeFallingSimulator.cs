/*
 * Detects groups of solid voxels that no longer touch the ground layer (y = 0) and drops them one
 * column at a time. SetType or StartFalling run a search over the node grid, sorted by height.
 * When the search finds a group that never reaches y = 0, it copies that group into _fallingNodes.
 * A coroutine started by Init wakes on a fixed interval and takes every queued node in one (x, z)
 * column. It lowers them one by one through the fall callback, which gets refs to both the source
 * and destination types.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FloatingNodeFallingSimulator
{
    /// <summary>
    /// FallOneNode passes refs to the falling node's Type and the landing cell's Type, so the
    /// callback can write both grid entries.
    /// </summary>
    public delegate void FuncToFallOneNode(int x, int z, int srcy, int dsty, ref int srcType, ref int dstType);

    public delegate int FuncToGetNodeType(int x, int y, int z);

    private class Node
    {
        public int X;
        public int Y;
        public int Z;
        public int Type;

        public Node(int x, int y, int z, int type)
        {
            X = x;
            Y = y;
            Z = z;
            Type = type;
        }

        /// <summary>
        /// Sort key for the open set; using Y makes the lowest nodes expand first, so a grounded
        /// group reaches y = 0 quickly.
        /// </summary>
        public int F
        {
            get { return Y; }
        }
    }

    private int _maxX = 2;
    private int _maxY = 8;
    private int _maxZ = 8;
    /// <summary>
    /// Indexed [x, y, z]; a solid node at y = 0 counts as resting on the ground.
    /// </summary>
    private Node[,,] _nodes;

    private int _minFloatingBoundsX;
    private int _minFloatingBoundsY;
    private int _minFloatingBoundsZ;
    private int _maxFloatingBoundsX;
    private int _maxFloatingBoundsY;
    private int _maxFloatingBoundsZ;

    private FuncToFallOneNode _funcToFallOneNode;

    /// <summary>
    /// After IsFloating returns true this holds the whole floating group; callers copy it at once
    /// because the next search clears it.
    /// </summary>
    private List<Node> _closedSet = new List<Node>();
    private List<Node> _openSet = new List<Node>();
    private List<Node> _fallingNodes = new List<Node>();

    private bool _bRunning;

    public FloatingNodeFallingSimulator()
    {
    }

    public bool IsFalling
    {
        get { return _fallingNodes.Count > 0; }
    }

    public void Init(int maxX, int maxY, int maxZ,
        FuncToGetNodeType ToGetNodeType, FuncToFallOneNode ToFallOneNode, float fallingInterval, MonoBehaviour host)
    {
        _maxX = maxX;
        _maxY = maxY;
        _maxZ = maxZ;

        // Cell types are read from the callback only here; later changes reach the grid only
        // through SetType and the fall callback's refs.
        _nodes = new Node[_maxX, _maxY, _maxZ];
        for (int j = 0; j < _maxX; j++)
        {
            for (int k = 0; k < _maxY; k++)
            {
                for (int l = 0; l < _maxZ; l++)
                {
                    _nodes[j, k, l] = new Node(j, k, l, ToGetNodeType(j, k, l));
                }
            }
        }

        // Without both a callback and a host no coroutine runs, so queued nodes never drain and
        // later SetType or StartFalling calls with falling enabled are refused.
        if (ToFallOneNode != null && host != null)
        {
            _bRunning = true;
            _funcToFallOneNode = ToFallOneNode;
            host.StartCoroutine(FallingSimulaion(fallingInterval));
        }
    }

    public void Destroy()
    {
        // The coroutine only sees this after its current wait ends, then exits.
        _bRunning = false;
        _fallingNodes.Clear();
    }

    public bool IsFloating(int sx, int sy, int sz)
    {
        // Out-of-range positions are logged and reported as not floating.
        if (sx >= _maxX || sx < 0 || sy >= _maxY || sy < 0 || sz >= _maxZ || sz < 0)
        {
            Debug.LogError("FloatingCheck pos is invalid: [" + sx + "," + sy + "," + sz +
                           "] | [" + _maxX + "," + _maxY + "," + _maxZ + "]");
            return false;
        }
        return IsFloating(_nodes[sx, sy, sz]);
    }

    private bool IsFloating(Node start)
    {
        if (start.Type == 0)
        {
            return false;
        }
        _closedSet.Clear();
        _openSet.Clear();
        _openSet.Add(start);
        // OfsNeighbour is a flat array of (dx, dy, dz) triples, so its length divided by 3 gives
        // the neighbour count.
        int neighborCount = (Voxel.OfsNeighbour.Length / 3);
        while (_openSet.Count > 0)
        {
            Node node = _openSet[0];
            if (node.Y == 0)
            {
                return false;
            }
            _openSet.RemoveAt(0);
            _closedSet.Add(node);
            for (int i = 0; i < neighborCount; i++)
            {
                int x = node.X + Voxel.OfsNeighbour[i * 3];
                if (x >= _maxX || x < 0)
                {
                    continue;
                }
                int y = node.Y + Voxel.OfsNeighbour[i * 3 + 1];
                if (y >= _maxY || y < 0)
                {
                    continue;
                }
                int z = node.Z + Voxel.OfsNeighbour[i * 3 + 2];
                if (z >= _maxZ || z < 0)
                {
                    continue;
                }
                Node neigbourNode = _nodes[x, y, z];
                if (neigbourNode.Type == 0 || _closedSet.Contains(neigbourNode))
                {
                    continue;
                }
                // Touching the ground stops the search early; _closedSet is then incomplete, but
                // it is only used when the result is true.
                if (neigbourNode.Y == 0)
                {
                    return false;
                }
                if (!_openSet.Contains(neigbourNode))
                {
                    // Inserting before the first node with an equal or greater Y keeps the open
                    // set sorted. For example, open Y values [2, 5] plus a neighbour at Y 3 give
                    // index 1, which makes [2, 3, 5].
                    int count = _openSet.FindIndex(it => it.F >= neigbourNode.F);
                    if (count < 0)
                    {
                        _openSet.Add(neigbourNode);
                    }
                    else
                    {
                        _openSet.Insert(count, neigbourNode);
                    }
                }
            }
        }
        return true;
    }

    public void SetType(int sx, int sy, int sz, int t, bool simFalling = true)
    {
        Node node = _nodes[sx, sy, sz];
        node.Type = t;
        if (!simFalling)
        {
            return;
        }
        if (_fallingNodes.Count > 0)
        {
            Debug.LogError("Failed in SetType because still falling!");
            return;
        }
        if (t != 0)
        {
            if (IsFloating(node))
            {
                _fallingNodes.AddRange(_closedSet);
            }
        }
        else
        {
            // Clearing a cell can split a structure, so each neighbour's group is tested. The
            // Contains check skips neighbours already queued from an earlier neighbour's group.
            int cbs = Voxel.OfsNeighbour.Length / 3;
            for (int i = 0; i < cbs; i++)
            {
                int x = sx + Voxel.OfsNeighbour[i * 3];
                if (x >= _maxX || x < 0)
                {
                    continue;
                }
                int y = sy + Voxel.OfsNeighbour[i * 3 + 1];
                if (y >= _maxY || y < 0)
                {
                    continue;
                }
                int z = sz + Voxel.OfsNeighbour[i * 3 + 2];
                if (z >= _maxZ || z < 0)
                {
                    continue;
                }
                node = _nodes[x, y, z];
                if (!_fallingNodes.Contains(node) && IsFloating(node))
                {
                    _fallingNodes.AddRange(_closedSet);
                }
            }
        }
    }

    public bool StartFalling(int sx, int sy, int sz)
    {
        if (_fallingNodes.Count > 0)
        {
            Debug.LogError("Failed in SetEmpty because still falling!");
            return false;
        }
        if (IsFloating(_nodes[sx, sy, sz]))
        {
            _fallingNodes.AddRange(_closedSet);
            return true;
        }
        return false;
    }

    private void FallOneNode(List<Node> nodes)
    {
        int n = nodes.Count;
        for (int i = 0; i < n; i++)
        {
            Node node = nodes[i];
            int dsty = node.Y;
            // Walks down through empty cells. A node at Y 5 with cells 4 and 3 empty and 2 solid
            // gets dsty 3.
            while (dsty > 0)
            {
                if (_nodes[node.X, dsty - 1, node.Z].Type != 0)
                {
                    break;
                }
                dsty--;
            }
            // Skips nodes that cannot move, and nodes that would land on another not-yet-moved
            // node of this column; they are retried once that lower node has fallen.
            if (dsty == node.Y || (dsty >= 1 && nodes.Contains(_nodes[node.X, dsty - 1, node.Z])))
            {
                continue;
            }
            _funcToFallOneNode(node.X, node.Z, node.Y, dsty, ref node.Type, ref _nodes[node.X, dsty, node.Z].Type);
            // Only one node moves per call; the coroutine's loop calls again until the list is
            // empty.
            nodes.RemoveAt(i);
            return;
        }
        // Clearing ensures the caller's while loop ends when nothing in the column can move.
        Debug.LogError("No node falls!");
        nodes.Clear();
    }

    private IEnumerator FallingSimulaion(float fInterval)
    {
        List<Node> colNodes = new List<Node>();
        while (_bRunning)
        {
            yield return new WaitForSeconds(fInterval);

            if (_fallingNodes.Count > 0)
            {
                colNodes.Clear();
                int firstIndex = 0;
                int x = _fallingNodes[firstIndex].X;
                int z = _fallingNodes[firstIndex].Z;
                // Iterates backwards so RemoveAt does not shift entries still to be visited.
                for (int i = _fallingNodes.Count - 1; i >= 0; i--)
                {
                    if (x == _fallingNodes[i].X && z == _fallingNodes[i].Z)
                    {
                        colNodes.Add(_fallingNodes[i]);
                        _fallingNodes.RemoveAt(i);
                    }
                }
                // A whole column lands within one tick, so the fall advances one column per
                // interval.
                while (colNodes.Count > 0)
                {
                    FallOneNode(colNodes);
                }
            }
        }
    }
}
