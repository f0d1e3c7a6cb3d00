/*
 * Forwards Unity trigger enter and exit callbacks to two event fields, invoking each only when the
 * other collider passes whichever name and tag filters are switched on.
 */
using UnityEngine;

public sealed class TriggerInvoker: MonoBehaviour 
{
	public SEvent event_OnTriggerEnter;
	public SEvent event_OnTriggerExit;

	public bool requireNameMatch = false;
	public string nameToMatch;

	public bool requireTagMatch = false;
	public string tagToMatch;
	
	bool MatchConditions (Collider _collider)
	{
		// With both filters off, every collider matches.
		if(requireNameMatch && nameToMatch != _collider.name)
		{
			return false;
		}
		
		if(requireTagMatch && !_collider.CompareTag(tagToMatch))
		{
			return false;
		}
		
		return true;
	}
	
	void OnTriggerEnter (Collider _collider)
	{
		if(MatchConditions(_collider))
		{
			event_OnTriggerEnter.Invoke();
		}
	}
	
	void OnTriggerExit (Collider _collider)
	{
		if(MatchConditions(_collider))
		{
			event_OnTriggerExit.Invoke();
		}
	}
}
