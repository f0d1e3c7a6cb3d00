using System.IO;
using Cyrivan.ACT;
using UnityEngine;

namespace Cyrivan.ActorNs
{
    /// <summary>
    /// An action queued for an actor (a command of its AI or a story): its type and what it is
    /// asked with. A save keeps the para of a move to a point, an animation (without its
    /// callbacks), a bubble and a transfer; any other para, tied to the objects of the scene,
    /// is not kept.
    /// </summary>
    public class ActionPara
    {
        public ACType type;
        public ACTPara para;

        public ActionPara(ACType type, ACTPara para = null)
        {
            this.type = type;
            this.para = para;
        }

        private const byte None = 0;
        private const byte MovePos = 1;
        private const byte Animation = 2;
        private const byte Bubble = 3;
        private const byte Transfer = 4;

        /// <summary>
        /// The para's kind first, then its fields.
        /// </summary>
        public void Serialize(BinaryWriter w)
        {
            ACTMovePosPara move = para as ACTMovePosPara;
            ACTAnimationPara animation = para as ACTAnimationPara;
            ACTBubblePara bubble = para as ACTBubblePara;
            ACTransferPara transfer = para as ACTransferPara;
            if (move != null)
            {
                w.Write(MovePos);
                IO.WriteVector3(w, move.pos);
                w.Write((int)move.moveMode);
                w.Write(move.slowdownRadius);
                w.Write(move.arriveRadius);
                w.Write(move.customSpeed);
            }
            else if (animation != null)
            {
                w.Write(Animation);
                IO.WriteNullableString(w, animation.animation);
                w.Write(animation.hold);
            }
            else if (bubble != null)
            {
                w.Write(Bubble);
                w.Write(bubble.bubbleId);
                w.Write(bubble.time);
                w.Write(bubble.type);
            }
            else if (transfer != null)
            {
                w.Write(Transfer);
                IO.WriteNullableString(w, transfer.sceneName);
                IO.WriteVector3(w, transfer.pos);
                IO.WriteVector3(w, transfer.euler);
            }
            else
            {
                w.Write(None);
            }
        }

        public void Deserialize(BinaryReader r)
        {
            switch (r.ReadByte())
            {
                case MovePos:
                    Vector3 pos = IO.ReadVector3(r);
                    MoveMode mode = (MoveMode)r.ReadInt32();
                    float slowdownRadius = r.ReadSingle();
                    float arriveRadius = r.ReadSingle();
                    para = ACTMovePosPara.Construct(pos, mode, slowdownRadius, arriveRadius, r.ReadSingle());
                    break;
                case Animation:
                    string name = IO.ReadNullableString(r);
                    para = ACTAnimationPara.Construct(name, null, null, r.ReadBoolean());
                    break;
                case Bubble:
                    int bubbleId = r.ReadInt32();
                    float time = r.ReadSingle();
                    para = ACTBubblePara.Construct(bubbleId, time, r.ReadInt32());
                    break;
                case Transfer:
                    string sceneName = IO.ReadNullableString(r);
                    Vector3 to = IO.ReadVector3(r);
                    para = ACTransferPara.Construct(sceneName, to, IO.ReadVector3(r));
                    break;
                default:
                    para = null;
                    break;
            }
        }
    }
}
