/*
 * Behaviour modes with explicit values zero to three. Max, four, counts them.
 */
namespace Cyrivan.ActorNs
{
	public enum BehaveState
	{
		Default = 0,
		Idle = 1,
		Patrol = 2,
		Patrol2 = 3,
		Max = 4,
	}
}
