public enum GoDuplicatePropertyRuleType
{
	/// <summary>
	/// None is 0, the value an unset field of this type holds.
	/// </summary>
	None,

	///If there is already a Property of the same type running,
	/// this will stop that Property and add this one to the tween engine
	RemoveRunningProperty,

	///If there is already a Property of the same type running,
	/// this will not add this Property to the tween engine
	///
	//This rule is mainly for Shakes.
	DontAddCurrentProperty
}
