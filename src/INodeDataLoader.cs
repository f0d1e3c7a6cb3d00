/// <summary>
/// Loader contract that queues node data requests, processes them, reports when it is idle, and
/// closes.
/// </summary>
public interface INodeDataLoader
{
    bool IsIdle { get; }
    void AddRequest(ILodNodeData data);
    void ProcessReqs();
    void Close();
}
