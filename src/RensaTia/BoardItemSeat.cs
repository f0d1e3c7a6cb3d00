using System.IO;
using UnityEngine;

namespace RensaTia
{
    /// <summary>
    /// A place for one paper on the mission board: where it sits, its layout priority (lower
    /// fills first), and the paper on it (its model and mission), kept also while the board is
    /// not loaded. An empty seat has no model path.
    /// </summary>
    public class BoardItemSeat
    {
        public Vector3 pos;
        public Vector3 eulerRot;
        public int priority;
        public string modelPath = string.Empty;
        public int missionId;
        public int chooseIndex;
        public MissionBoard.BoardItem boardItem;

        public BoardItemSeat(Vector3 pos, Vector3 eulerRot, int priority)
        {
            this.pos = pos;
            this.eulerRot = eulerRot;
            this.priority = priority;
        }

        public bool IsEmpty()
        {
            return boardItem == null && string.IsNullOrEmpty(modelPath);
        }

        public void SetBoardItem(MissionBoard.BoardItem item)
        {
            boardItem = item;
            modelPath = item.ModelPath;
            missionId = item.MissionId;
            chooseIndex = item.ChooseIndex;
        }

        public void Serialize(BinaryWriter w)
        {
            w.Write(pos.x);
            w.Write(pos.y);
            w.Write(pos.z);
            w.Write(eulerRot.x);
            w.Write(eulerRot.y);
            w.Write(eulerRot.z);
            w.Write(priority);
            w.Write(boardItem == null ? modelPath : boardItem.ModelPath);
            w.Write(missionId);
            w.Write(chooseIndex);
        }

        public static BoardItemSeat Deserialize(BinaryReader r)
        {
            BoardItemSeat seat = new BoardItemSeat(new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle()),
                new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle()), r.ReadInt32());
            seat.modelPath = r.ReadString();
            seat.missionId = r.ReadInt32();
            seat.chooseIndex = r.ReadInt32();
            return seat;
        }
    }
}
