/*
 * Declares three dispatch kinds, IMME, TIMER and MANUAL, valued zero to two.
 */
namespace Cyrivan.MessageSystem
{
	public enum DispatchType
	{
		IMME = 0,
		TIMER = 1,
		MANUAL = 2,
	}
}
