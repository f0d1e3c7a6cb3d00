/*
 * Wiggle request: the wiggle type meant to accept it, candidate resource paths and a strength
 * scale defaulting to 1.
 */
namespace Cyrivan.CameraSystemNs
{
	public class CameraWiggleArg
	{
		public WiggleType Type;

		public string[] HyperWigglePathsArray;

		public float Coefficient = 1f;
	}
}
