using Cyrivan.ModuleNs;
using Cyrivan.NotebookSystem;
using Cyrivan.UISystemNs.Grid;
using RensaTia;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The book of blueprints opened at an empty creation board: one entry (line draft and name)
    /// for each creation the player has researched; the one chosen goes up on the board, its site
    /// is built, and the book closes.
    /// </summary>
    public class SynthesisBookForCreationUI : MonoBehaviour
    {
        [SerializeField]
        GridIconWithNumAndName entryPrefab;
        [SerializeField]
        Transform entryParent;

        int boardId;

        public void SetBoardId(int id)
        {
            boardId = id;
            GameUtils.ClearChildren(entryParent.gameObject);
            foreach (int creationId in Module<BlueprintResearchManager>.Self.finishedCreationId)
            {
                CreationRefData data = CreationRefData.GetRefData(creationId);
                if (data == null)
                {
                    continue;
                }
                GridIconWithNumAndName entry = GameUtils.AddChild(entryParent.gameObject, entryPrefab.gameObject).GetComponent<GridIconWithNumAndName>();
                entry.SetImage(UIUtils.GetSpriteByPath(data.lineDraft));
                entry.targetName.text = TextMgr.GetStr(data.name);
                entry.num.text = string.Empty;
                entry.onClick += o => Choose(data);
            }
        }

        void Choose(CreationRefData data)
        {
            SceneItemCreationBoard board = Module<SceneItemManager>.Self.GetCreationBoard(boardId);
            if (board != null)
            {
                board.SetBlueprint(data);
                Module<CreationFactory.CreationFactoryManager>.Self.CreateCreation(board);
            }
            UIStateMgr.Instance.PopState();
        }
    }
}
