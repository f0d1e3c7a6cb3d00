/*
 * Attribute kinds and status effects, each enum ending in a Max count.
 */
namespace Cyrivan.AttrNs
{
	public enum AttrType
	{
		Attack,
		CpMax, 	//耐力上限
		Critical,
		Defence,
		HpMax,
		AntiCritical,
		VpMax, 	//活力上限
		Max
	}

	public enum Status
	{
		Dizzy,
		Freeze,
		Stoic,
		Invincible,

		Max
	}
}
