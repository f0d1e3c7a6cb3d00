/// <summary>
/// Data a LOD octree node carries, as ILodNodeDataMgr and INodeDataLoader name it.
/// </summary>
public interface ILodNodeData
{
}
