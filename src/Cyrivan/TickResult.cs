/*
 * A tick either keeps going or is finished. Max is two.
 */
namespace Cyrivan
{
	public enum TickResult
	{
		KeepGoing,
		Finished,
		Max,
	}
}
