/*
 * Base component for world objects the player can interact with, exposed to InteractBtnMgr through
 * the IInteractBtn interface. The component registers itself when enabled; when disabled or
 * destroyed it deactivates and then unregisters. Through the interface, CanExecute reports whether
 * the player is close enough and facing the object, Activate shows or hides its highlight effect,
 * and WasChanged reports pending changes. Input is routed to TryDoAction and tooltip requests to
 * GetTooltipItems, both of which subclasses implement. Whether the object can be targeted depends
 * on the canTarget flag and an optional callback.
 */
using System;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan
{
	[DisallowMultipleComponent]
	public abstract class PlayerTargetBase : MonoBehaviour, IInteractBtn
	{
		/// <summary>
		/// A custom check that, once assigned, replaces the distance and angle test entirely and
		/// must set weight itself.
		/// </summary>
		public delegate bool CanExecute(out float weight);

		public Action<bool> OnActiveChange;

		public CanExecute canExecuteFun;

		private bool changed;

		private bool isActive;

		[SerializeField]
		public Transform buttonPoint;

		[SerializeField]
		private bool canTarget = true;

		[SerializeField]
		private float activeDistance1 = 3.5f;

		[Range(0f, 360f)]
		[SerializeField]
		private float angleLimit = 90f;

		[SerializeField]
		private bool showToolTips = true;

		[SerializeField]
		private int filterTag = -1;

		[SerializeField]
		private GameObject m_effect;

		private Func<bool> targetEnableCb;

		/// <summary>
		/// False when targeting is switched off or the callback returns false; with no callback,
		/// only canTarget counts.
		/// </summary>
		private bool TargetEnabled
		{
			get
			{
				if (!canTarget)
				{
					return false;
				}
				if (targetEnableCb != null && !targetEnableCb())
				{
					return false;
				}
				return true;
			}
		}

		public void SetChanged()
		{
			changed = true;
		}

		public void SetFilterTag(int filterTag)
		{
			this.filterTag = filterTag;
		}

		public void SetTargetEnableCb(Func<bool> func)
		{
			targetEnableCb = func;
		}

		public float ActiveDistance
		{
			get
			{
				return activeDistance1;
			}
		}

		public bool IsActive
		{
			get
			{
				return isActive;
			}
		}

		public void SetTargetEnable(bool enable)
		{
			canTarget = enable;
		}

		public bool GetTargetEnable()
		{
			return canTarget;
		}

		/// <summary>
		/// Assigning an effect parents it to this object at the local origin and switches it off
		/// until Activate turns it on.
		/// </summary>
		public GameObject effect
		{
			get
			{
				return m_effect;
			}
			set
			{
				m_effect = value;
				if (m_effect != null)
				{
					m_effect.transform.parent = base.transform;
					m_effect.transform.localPosition = Vector3.zero;
					m_effect.SetActive(false);
				}
			}
		}

		private void OnEnable()
		{
			Module<InteractBtnMgr>.Self.Register(this);
		}

		/// <summary>
		/// The manager may be null at this point, so unregistering is guarded here and in
		/// OnDestroy, unlike registration in OnEnable.
		/// </summary>
		private void OnDisable()
		{
			Activate(false);
			if (Module<InteractBtnMgr>.Self != null)
			{
				Module<InteractBtnMgr>.Self.Unregister(this);
			}
		}

		private void OnDestroy()
		{
			Activate(false);
			if (Module<InteractBtnMgr>.Self != null)
			{
				Module<InteractBtnMgr>.Self.Unregister(this);
			}
		}

		private Vector3 GetTooltipPos()
		{
			if (buttonPoint != null)
			{
				return buttonPoint.position;
			}
			return base.transform.position + Vector3.up * GetHeight();
		}

		/// <summary>
		/// The request is ANDed with TargetEnabled, so a disabled target always ends up inactive.
		/// The effect is toggled only when its state differs, but OnActiveChange fires on every
		/// call.
		/// </summary>
		public void Activate(bool flag)
		{
			flag = (flag && TargetEnabled);
			isActive = flag;
			if (effect != null && effect.activeSelf != flag)
			{
				effect.SetActive(flag);
			}
			if (OnActiveChange != null)
			{
				OnActiveChange(flag);
			}
		}

		/// <summary>
		/// Height of the top of the first child collider in world units. For example, a BoxCollider
		/// with center.y 0.5, size.y 1 and lossy scale y 2 gives (0.5 + 0.5) * 2 = 2. With no
		/// collider, or a collider of another type, it returns 2.
		/// </summary>
		private float GetHeight()
		{
			Collider[] componentsInChildren = GetComponentsInChildren<Collider>();
			if (componentsInChildren != null && componentsInChildren.Length > 0)
			{
				Component component = componentsInChildren[0];
				CharacterController characterController = component as CharacterController;
				if (characterController != null)
				{
					return (characterController.center.y + characterController.height / 2f) * characterController.transform.lossyScale.y;
				}
				BoxCollider boxCollider = component as BoxCollider;
				if (boxCollider != null)
				{
					return (boxCollider.center.y + boxCollider.size.y / 2f) * boxCollider.transform.lossyScale.y;
				}
				SphereCollider sphereCollider = component as SphereCollider;
				if (sphereCollider != null)
				{
					return (sphereCollider.center.y + sphereCollider.radius) * sphereCollider.transform.lossyScale.y;
				}
				CapsuleCollider capsuleCollider = component as CapsuleCollider;
				if (capsuleCollider != null)
				{
					return (capsuleCollider.center.y + capsuleCollider.height / 2f) * capsuleCollider.transform.lossyScale.y;
				}
				return 2f;
			}
			return 2f;
		}
		
		Vector3 IInteractBtn.GetTooltipPos()
		{
			 return GetTooltipPos();
		}

		void IInteractBtn.Activate(bool show)
		{
			 Activate(show);
		}

		int IInteractBtn.GetFilterTag()
		{
			 return filterTag;
		}

		/// <summary>
		/// weight starts at float.MaxValue, so a refusal carries that value; on success it is the
		/// distance to the player. With activeDistance1 3.5, a player 2 units away and within the
		/// angle gives true with weight 2, while one 4 units away gives false.
		/// </summary>
		bool IInteractBtn.CanExecute(out float weight)
		{
			weight = float.MaxValue;
			if (!TargetEnabled)
			{
				return false;
			}
			if (canExecuteFun != null)
			{
				return canExecuteFun(out weight);
			}
			if (Module<Player>.Self == null || Module<Player>.Self.actor == null)
			{
				return false;
			}
			Vector3 vector = base.transform.position - Module<Player>.Self.GamePos;
			float magnitude = vector.magnitude;
			if (magnitude > activeDistance1)
			{
				return false;
			}
			if (!MathUtils.IsInHorizontalAngle(Module<Player>.Self.actor.transform.forward, vector, angleLimit))
			{
				return false;
			}
			weight = magnitude;
			return true;
		}

		bool IInteractBtn.TryDoAction(InputSolutionNs.ActionType action)
		{
			return TryDoAction(action);
		}

		/// <summary>
		/// Reading the flag clears it, so each SetChanged is reported once.
		/// </summary>
		bool IInteractBtn.WasChanged()
		{
			if (changed)
			{
				changed = false;
				return true;
			}
			return false;
		}

		/// <summary>
		/// With showToolTips off, tooltips are hidden but interaction still works.
		/// </summary>
		IndicatorNs.TooltipItem[] IInteractBtn.GetTooltipItems()
		{
			if (!showToolTips)
			{
				return null;
			}
			return GetTooltipItems();
		}

		protected abstract bool TryDoAction(InputSolutionNs.ActionType action);

		protected abstract IndicatorNs.TooltipItem[] GetTooltipItems();
	}
}
