/// <summary>
/// Tween setting enums for loop and update modes, shake flags, smoothing, log levels, spline
/// shapes, look-at targets and tween states, plus a property-name interface.
/// </summary>
public enum GoLoopType
{
	RestartFromBeginning,
	PingPong
}

public enum GoUpdateType
{
	Update,
	LateUpdate,
	FixedUpdate,
	/// <summary>
	/// 和Update的区别在于这个独立于TimeScale，无视TimeScale的调整，永远按照激活时的TimeScale设置值流逝
	/// </summary>
	TimeScaleIndependentUpdate,
}

/// <summary>
/// These flag values combine, so Position | Eulers equals 5 and selects both.
/// </summary>
[System.Flags]
public enum GoShakeType
{
	Position  = 1,
	Scale     = 2,
	Eulers    = 4
	
}

public enum GoSmoothingType {
	Lerp,
	Slerp
}

public enum GoLogLevel
{
	None,
	Info,
	Warn,
	Error
}

public enum GoSplineType
{
	//线性
	StraightLine,
	
	QuadraticBezier,
	
	CubicBezier,
	CatmullRom,
}

public enum GoLookAtType
{
	None,
	NextPathNode,
	TargetTransform
}

public enum GoTweenState
{
	Running,
	Paused,
	Complete,
	Destroyed
}

public interface IGenericProperty
{
	string propertyName { get; }
}
