using UnityEngine;

namespace Cyrivan.ClashDetectNs
{
    /// <summary>
    /// Receives each clash target together with its hit result.
    /// </summary>
    public interface IClashObserver
    {
        void OnClashDetected(ClashTarget t, HitResult r);
    }

	// Actor and only actor must implement this interface.
	public interface IFactionProvider
	{
		/// <summary>
		/// Returns the actor's faction id.
		/// </summary>
		int GetFaction();
	}
}
