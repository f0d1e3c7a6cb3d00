using UnityEngine.Events;

/// <summary>
/// A serialized, inspector-wired event without arguments (TriggerInvoker's enter and exit).
/// </summary>
[System.Serializable]
public class SEvent : UnityEvent
{
}
