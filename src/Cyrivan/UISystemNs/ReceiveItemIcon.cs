/*
 * An icon for one received item: SetInfo fills in its count and sprite, and FinalTween stops the
 * angle tween and starts the final tween, which moves it in world space from its current position
 * to the target.
 */
using Cyrivan.ModuleNs;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using WhiteCat.Tween;

namespace Cyrivan.UISystemNs
{
	public class ReceiveItemIcon : MonoBehaviour
	{
		[SerializeField]
		Tweener tweenAngle;

		[SerializeField]
		Tweener Tweenfinal;

		[SerializeField]
		TweenPosition tweenFinalPos;

		[SerializeField]
		TextMeshProUGUI number;
		[SerializeField]
		Image icon;

		public void SetInfo(int count, Sprite icon)
		{
			number.text = count.ToString();
			this.icon.sprite = icon;
		}

		public void FinalTween(Vector3 targetWorldPos, float duration)
		{
			tweenFinalPos.space = Space.World;
			tweenFinalPos.from = transform.position;
			tweenFinalPos.to = targetWorldPos;
			Tweenfinal.duration = duration;
			Tweenfinal.enabled = true;
			tweenAngle.enabled = false;
		}
	}
}
