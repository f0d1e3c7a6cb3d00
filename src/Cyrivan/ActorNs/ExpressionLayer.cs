/*
 * Expression layers. Max, three, counts them and can size per-layer storage.
 */
namespace Cyrivan.ActorNs
{
	public enum ExpressionLayer
	{
		BaseFace,		//基础脸
		DynamicFace,	//动态脸
        Talk,
		Max
	}
}
