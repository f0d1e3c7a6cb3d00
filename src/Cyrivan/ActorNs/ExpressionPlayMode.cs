namespace Cyrivan.ActorNs
{
	/// <summary>
	/// Hold differs from Loop in that it keeps playing until it is stopped explicitly.
	/// </summary>
	public enum ExpressionPlayMode
	{
		Once,	//播放一次
		Loop,	//循环播放
		Hold	//持续播放（除非主动停止，否则一直播下去）
	}
}
