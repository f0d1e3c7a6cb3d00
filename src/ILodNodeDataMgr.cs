/// <summary>
/// Factory delegate that builds LOD data for an octree node, and a manager contract that exposes a
/// slot index, the octree manager, creation and post-LOD hooks.
/// </summary>
public delegate ILodNodeData DelegateToCreateLODNodeData(LodOctreeNode node);

public interface ILodNodeDataMgr
{
    int IdxInLODNodeData {
        get;
        set;
    }

    LodOctreeMgr LodMan {
        get;
        set;
    }

    ILodNodeData CreateLODNodeData(LodOctreeNode node);

    void ProcPostLodInit();
    void ProcPostLodUpdate();
    void ProcPostLodRefresh();
}
