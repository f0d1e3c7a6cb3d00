using UnityEngine;
using System.Collections.Generic;
using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.ModuleNs;
using WhiteCat.Paths;
using Cyrivan.MovementNs;

namespace Cyrivan.GearSystem
{
    /// <summary>
    /// A section of a passage that lists every actor inside its trigger collider and remembers the
    /// player's actor separately.
    /// </summary>
    public class PassNode : MonoBehaviour
    {
        private Actor playerPlane;
        private BezierPath next;
        private List<Actor> partnerList = new List<Actor>();
        private BezierPath last;

        /// <summary>
        /// True only while the player's actor is both remembered and still listed. After an exit,
        /// playerPlane is null and Contains(null) is false.
        /// </summary>
        public bool IsPlayerPlane
        {
            get
            {
                if (partnerList.Contains(playerPlane))
                {
                    return playerPlane == Module<Player>.Self.actor;
                }
                else
                {
                    return false;
                }
            }
        }
        public BezierPath Next { get { return next; } }
        public BezierPath Last { get { return last; } }

        public bool HaveActor(Actor actor)
        {
            return partnerList.Contains(actor);
        }

        private void Start()
        {
            // The paths must be children named exactly "Next" and "Last". A missing child or
            // component leaves the path null.
            Transform temp = transform.Find("Next");
            if (temp)
            {
                next = temp.GetComponent<BezierPath>();
            }
            temp = transform.Find("Last");
            if (temp)
            {
                last = temp.GetComponent<BezierPath>();
            }
        }

        public void OnTriggerEnter(Collider other)
        {
            Actor actor = other.GetComponent<Actor>();
            if (!actor) return;

            // An actor is listed once, however many of its colliders enter, and its first exit
            // removes it.
            if (!partnerList.Contains(actor))
                partnerList.Add(actor);

            if (Module<Player>.Self.actor != actor) return;

            playerPlane = actor;
        }

        public void OnTriggerExit(Collider other)
        {
            Actor actor = other.GetComponent<Actor>();
            if (!actor) return;

            partnerList.Remove(actor);

            if (Module<Player>.Self.actor != actor) return;

            playerPlane = null;
        }
    }

    /// <summary>
    /// PassNode sections are held as direct children and resolve to BezierPath routes for actors.
    /// Actors inside this object's collider get GearInfo.passGear set to this. The index of the
    /// node holding the player decides which of a node's two paths an actor receives.
    /// </summary>
    public class PassPathGear : MonoBehaviour
    {
        private bool havePlayer;
        private bool jumping;
        public bool CorrectDownPos = true;
        private List<PassNode> passNodeList = new List<PassNode>();

        public bool HavePlayer
        {
            get{ return havePlayer; }
        }
        public bool Jumping
        {
            set { jumping = value; }
            get { return jumping; }
        }

        private void Start()
        {
            // Only direct children are scanned, in sibling order, and that order defines the node
            // indices that GetNextPath compares.
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                PassNode pn = child.GetComponent<PassNode>();
                if (pn)
                    passNodeList.Add(pn);
            }
        }

        public void OnTriggerEnter(Collider other)
        {
            Actor actor = other.GetComponent<Actor>();
            if (actor)
                actor.GearInfo.passGear = this;

            // Module<Player>.Self.actor must already exist whenever anything enters or exits,
            // because its transform is read here.
            if (Module<Player>.Self.actor.transform == other.transform)
                havePlayer = true;

        }
        public void OnTriggerExit(Collider other)
        {
            Actor actor = other.GetComponent<Actor>();
            if (actor)
                actor.GearInfo.passGear = null;

            if (Module<Player>.Self.actor.transform == other.transform)
                havePlayer = false;
        }

        //得到玩家所处节点
        public int GetPlayerNodeIndex()
        {
            // Returns -1 when no node holds the player.
            return passNodeList.FindIndex(n => n.IsPlayerPlane);
        }

        public bool IsInPlayerNode(Actor actor)
        {
            // Find returns the first node in child order that lists the actor, so an actor inside
            // two overlapping nodes is judged by the earlier one.
            PassNode node = passNodeList.Find(n => n.HaveActor(actor));
            if (node == null)
            {
                return false;
            }
            return node.IsPlayerPlane;
        }

        public PassNode GetActorNode(Actor actor)
        {
            return passNodeList.Find(n => n.HaveActor(actor));
        }

        /// <summary>
        /// A linear search for the nearest node, skipping the player's node. If every node is
        /// skipped, tempIndex stays 0 and node 0 is returned.
        /// </summary>
        private PassNode GetClosestButNotPlayerNode(Actor actor)
        {
            float temp = int.MaxValue;
            int tempIndex = 0;
            int playerNode = GetPlayerNodeIndex();
            for (int i = 0; i < passNodeList.Count; i++)
            {
                if (i == playerNode) continue;

                // DistancePlane measures the full 3D distance, height included.
                float dis = DistancePlane(actor.transform.position, passNodeList[i].transform.position);

                if (dis < temp)
                {
                    tempIndex = i;
                    temp = dis;
                }
            }
            return passNodeList[tempIndex];
        }

        public BezierPath GetNextPath(Actor actor)
        {
            PassNode node = GetActorNode(actor);
            if (node == null)
            {
                // An actor outside all nodes is treated as being in the nearest node that does not
                // hold the player.
                node = GetClosestButNotPlayerNode(actor);
            }
            // An actor sharing the player's node gets no path.
            if (node.IsPlayerPlane)
            {
                return null;
            }

            int playerNode = GetPlayerNodeIndex();

            // With no node holding the player, no path is chosen.
            if (playerNode == -1)
            {
                return null;
            }
            int nodeIndex = passNodeList.IndexOf(node);

            // Example: the player is in node 2. An actor in node 4 whose node has a Last path gets
            // Last. An actor in node 1, or in node 4 without Last, gets Next.
            if (nodeIndex > playerNode && node.Last)
            {
                return node.Last;
            }
            else
            {
                return node.Next;
            }
        }

        private float DistancePlane(Vector3 pos1, Vector3 pos2)
        {
            return Vector3.Distance(pos1, pos2);
        }
    }
}
