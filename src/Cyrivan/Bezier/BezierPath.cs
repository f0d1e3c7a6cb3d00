/*
 * Keeps an ordered list of curve nodes, with null slots allowed, and one curve segment per
 * non-null node. Each segment joins a node's outgoing control point to the next node's incoming
 * one. Editing methods only set a dirty flag. UpdateValidNodes runs lazily from the getters and at
 * the start of each Update; it rebuilds the non-null list and resizes the segments. Update then
 * copies node positions and control points into the segments, makes the last one either close the
 * loop or collapse, and in the editor traces the curves with debug lines.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Cyrivan.Bezier;

namespace Cyrivan.Bezier
{
    [AddComponentMenu("Scripts/Cyrivan.Bezier/Path")]
    public class BezierPath : MonoBehaviour
    {
        /// <summary>
        /// May hold null slots, since SetPoint pads with null; only non-null entries reach
        /// validNodes.
        /// </summary>
        [SerializeField]
        List<BezierPoint> nodes;
        List<BezierPoint> validNodes;
        /// <summary>
        /// Dirty flag for validNodes and segments. An edit that changes the set of non-null nodes
        /// sets it, and UpdateValidNodes clears it after rebuilding.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        bool updateNodes = true;
        public bool Closure;
        public Material material;
        [SerializeField]
        List<BezierSegment> segments = new List<BezierSegment>();

        public bool ShowCurveInEditor = true;

        /// <summary>
        /// A copy that includes null slots.
        /// </summary>
        public BezierPoint[] Points
        {
            get
            {
                return nodes.ToArray();
            }

        }

        public BezierPoint[] ValidPoints
        {
            get
            {
                UpdateValidNodes();
                return validNodes.ToArray();
            }
        }

        public BezierSegment[] Segments
        {
            get
            {
                UpdateValidNodes();
                return segments.ToArray();
            }
        }

        /// <summary>
        /// The first non-null node, or null when there is none; Tail scans from the end in the same
        /// way.
        /// </summary>
        public BezierPoint Head
        {
            get
            {
                for (int i = 0; i < nodes.Count; i++)
                {
                    if (nodes[i] != null)
                    {
                        return nodes[i];
                    }
                }
                return null;
            }
        }

        public BezierPoint Tail
        {
            get
            {
                for (int i = nodes.Count - 1; i >= 0; i--)
                {
                    if (nodes[i] != null)
                    {
                        return nodes[i];
                    }
                }
                return null;
            }
        }

        public delegate void DNotify(BezierPoint p);
        public delegate void DNotifyWithIndex(BezierPoint p, int index);

        public event DNotify OnEditorAddNode;
        public event DNotify OnEditorRemoveNode;

        public void ExecuteEditorAddNodity(BezierPoint p)
        {
            if (OnEditorAddNode != null)
                OnEditorAddNode(p);
        }

        public void ExecuteEditorRemoveNodity(BezierPoint p)
        {
            if (OnEditorRemoveNode != null)
                OnEditorRemoveNode(p);
        }

        /// <summary>
        /// Appending null leaves the set of valid nodes unchanged, so the flag is left alone.
        /// </summary>
        public void AddPoint(BezierPoint node)
        {
            nodes.Add(node);
            if (node != null)
                updateNodes = true;
        }

        public bool AddPointToHead(BezierPoint node)
        {
            nodes.Insert(0, node);
            if (node != null)
                updateNodes = true;
            return true;
        }

        /// <summary>
        /// Pads with null up to index before replacing that slot. With 2 nodes and index 4, nulls
        /// fill slots 2 to 4 and then slot 4 takes node. Returns the slot's previous occupant.
        /// </summary>
        public BezierPoint SetPoint(BezierPoint node, int index)
        {
            for (int i = nodes.Count; i <= index; i++)
            {
                nodes.Add(null);
            }

            BezierPoint existing = nodes[index];
            nodes[index] = node;
            if (node != null || existing != null)
                updateNodes = true;
            return existing;
        }

        public void InsertPoint(BezierPoint node, int index)
        {
            nodes.Insert(index, node);
            if (node != null)
                updateNodes = true;
        }

        public bool RemovePoint(BezierPoint node)
        {
            if (nodes.Remove(node))
            {
                updateNodes = true;
                return true;
            }
            return false;
        }

        public void ClearPoint()
        {
            nodes.Clear();
            updateNodes = true;
        }

        /// <summary>
        /// Marks the lists dirty so the first UpdateValidNodes after loading rebuilds them from the
        /// serialized nodes.
        /// </summary>
        void Awake()
        {
            validNodes = new List<BezierPoint>();
            updateNodes = true;
        }

        void Update()
        {
            // Runs first so that segments has exactly one entry per valid node before the indexing
            // below.
            UpdateValidNodes();

            // Declared outside the loop because it is reused afterwards. It ends at
            // validNodes.Count - 1, the index of the last segment.
            int i = 0;
            for (i = 0; i < validNodes.Count - 1; i++)
            {
                segments[i].bezier.point0 = validNodes[i].trans.position;
                segments[i].bezier.point1 = validNodes[i].RCPPosition;
                segments[i].bezier.point2 = validNodes[i + 1].LCPPosition;
                segments[i].bezier.point3 = validNodes[i + 1].trans.position;
                segments[i].color = validNodes[i].curveColor;
            }

            // A non-empty segment list means there is at least one valid node. With a single node
            // and Closure set, the closing segment runs from that node back to itself.
            if (segments.Count != 0)
            {
                if (Closure)
                {
                    segments[i].bezier.point0 = validNodes[i].trans.position;
                    segments[i].bezier.point1 = validNodes[i].RCPPosition;
                    segments[i].bezier.point2 = validNodes[0].LCPPosition;
                    segments[i].bezier.point3 = validNodes[0].trans.position;
                    segments[i].color = validNodes[i].curveColor;
                }
                else
                {
                    // On an open path the last segment collapses to the origin with a clear color,
                    // and the drawing below skips it.
                    segments[i].bezier.point0 = Vector3.zero;
                    segments[i].bezier.point1 = Vector3.zero;
                    segments[i].bezier.point2 = Vector3.zero;
                    segments[i].bezier.point3 = Vector3.zero;
                    segments[i].color = Color.clear;
                }
            }

            if (Application.isEditor && ShowCurveInEditor)
            {
                if (Closure == false)
                {
                    for (int j = 0; j < segments.Count - 1; j++)
                    {
                        float ss = 0.25f;
                        // Lines per segment are the chord length divided by 0.25, rounded up and
                        // clamped to 5..80. A chord of 3 gives 12 lines, 0.5 gives 5 and 100 gives
                        // 80.
                        int count = Mathf.Clamp(Mathf.CeilToInt((segments[j].bezier.point0 - segments[j].bezier.point3).magnitude / ss), 5, 80);
                        for (int k = 1; k <= count; k++)
                        {
                            Debug.DrawLine(segments[j].bezier.GetPos((float)(k - 1) / (float)count), segments[j].bezier.GetPos((float)k / (float)count), Color.yellow);
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < segments.Count; j++)
                    {
                        float ss = 0.25f;
                        int count = Mathf.Clamp(Mathf.CeilToInt((segments[j].bezier.point0 - segments[j].bezier.point3).magnitude / ss), 5, 80);
                        for (int k = 1; k <= count; k++)
                        {
                            Debug.DrawLine(segments[j].bezier.GetPos((float)(k - 1) / (float)count), segments[j].bezier.GetPos((float)k / (float)count), Color.yellow);
                        }
                    }
                }
            }
        }

        void UpdateValidNodes()
        {
            if (updateNodes)
            {
                validNodes.Clear();
                for (int i = 0; i < nodes.Count; i++)
                {
                    if (nodes[i] == null)
                        continue;
                    validNodes.Add(nodes[i]);
                }

                // New segments take the color of the valid node at the same index; surplus
                // segments are dropped from the end.
                if (segments.Count < validNodes.Count)
                {
                    for (int i = segments.Count; i < validNodes.Count; i++)
                    {
                        BezierSegment bs = new BezierSegment();
                        bs.color = validNodes[i].curveColor;
                        segments.Add(bs);
                    }
                }
                else if (segments.Count > validNodes.Count)
                {
                    segments.RemoveRange(validNodes.Count, segments.Count - validNodes.Count);
                }
                updateNodes = false;
            }
        }

        /// <summary>
        /// One curve piece and its color. The parameterless constructor gives it an empty curve so
        /// that Update can fill every segment in place.
        /// </summary>
        [Serializable]
        public class BezierSegment
        {
            public BezierObject bezier;
            public Color color;

            public BezierSegment()
            {
                this.bezier = new BezierObject();
                color = Color.white;
            }
        }
    }
}
