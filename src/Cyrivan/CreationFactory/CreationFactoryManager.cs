using Cyrivan.ModuleNs;
using RensaTia;

namespace Cyrivan.CreationFactory
{
    /// <summary>
    /// Assembly at the creation sites: the site of a blueprint put up on a creation board, and
    /// for the console, finishing the site the player stands at.
    /// </summary>
    [ModuleRequire(typeof(SceneItemManager))]
    public class CreationFactoryManager : Module<CreationFactoryManager>
    {
        /// <summary>
        /// Builds the site of the board's blueprint (its Creation_Ref prefab with the board's id, in
        /// front of the board, its check square clear of it), tells it what it makes and links it
        /// to the board.
        /// </summary>
        public void CreateCreation(SceneItemCreationBoard board)
        {
            UnityEngine.Vector3 pos = board.transform.position + board.transform.forward * (SceneItemConstants.Creation_Check_Distance * 2);
            SceneItemCreation site = Module<SceneItemManager>.Self.Create(SceneItemType.Creation, board.ID, board.RefData.prefabPath, board.SceneName, pos, board.transform.eulerAngles, string.Empty) as SceneItemCreation;
            if (site == null)
            {
                UnityEngine.Debug.LogError("creation site not built for board " + board.ID);
                return;
            }
            site.RefId = board.CreationRefId;
            board.ConnectCreationItem(site);
            JoinCreation(site);
        }

        /// <summary>
        /// A site's work picked up or published uses up the blueprint of the board it was built
        /// at (the board of its id); a site brought back by a load is joined again.
        /// </summary>
        public void JoinCreation(SceneItemCreation site)
        {
            site.PickupEvent += OnCreationDone;
            site.PublishEvent += OnCreationDone;
        }

        private void OnCreationDone(int refId, int id)
        {
            SceneItemCreationBoard board = Module<SceneItemManager>.Self.GetCreationBoard(id);
            if (board != null)
            {
                board.RemoveBlueprint();
            }
        }

        /// <summary>
        /// Sets every part of the creation site whose part the player is next to.
        /// </summary>
        public void CheatFinishCreateion()
        {
            CreationPart part = Module<SceneItemManager>.Self.GetNearbyCreationPart();
            SceneItemCreation site = part == null ? null : part.GetComponentInParent<SceneItemCreation>();
            if (site == null)
            {
                UnityEngine.Debug.LogWarning("no creation site near the player");
                return;
            }
            site.CheatFinish();
        }
    }
}
