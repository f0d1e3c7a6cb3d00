/*
 * Draws debug labels each GUI pass showing the player's stamina, sleeping state and held item
 * durability.
 */
using Cyrivan;
using Cyrivan.ModuleNs;
using UnityEngine;

public class PlayerViewer : MonoBehaviour
{
	private void OnGUI()
	{
		GUILayout.Label("体力:" + Module<Player>.Self.IntStamina);
		GUILayout.Label("睡觉:" + Module<Player>.Self.actor.IsSleeping());
		GUILayout.Label("HoldItem 耐久度：" + Module<Player>.Self.GetHoldItemDurability());
	}
}
