/*
 * Shows a whole-map view limited to transfer points and base-layer icons, where every transfer
 * point except the current transport becomes selectable. The current transport is instead drawn
 * with the mark icon. Callers should call SetCurTransPort before icons are refreshed, since
 * components are only attached when an icon object is first created. ShowDetails records which
 * transfer icon the cursor image overlaps. While the viewer is enabled, a "UIOtherMapTransfer"
 * message then clicks that icon.
 */
using UnityEngine;
using UnityEngine.UI;
using Cyrivan.MapNs;
using Cyrivan.MessageSystem;
using Cyrivan.InputSolutionNs;

namespace Cyrivan.UISystemNs
{
	public class TransportMapViewer : WholeMapViewer
	{
		/// <summary>
		/// Compared by reference with each icon's imap; until set, no icon counts as the current
		/// transport.
		/// </summary>
		IMap curPlayerTransport;
		/// <summary>
		/// Written by ShowDetails and read by JoyStickConfirm; it is null when nothing is
		/// overlapped.
		/// </summary>
		MapIconInteractTransfer curTransfer;
		MapInput input;
		public TransportMapViewer():base()
		{
		}

		protected override void Awake ()
		{
			base.Awake ();
			input = GetComponent<MapInput> ();
		}

		protected override void OnEnable ()
		{
			base.OnEnable ();
			// Paired with the unsubscribe in OnDisable, so a confirm only acts on a visible
			// viewer.
			MessageManager.Instance.Subscribe ("UIOtherMapTransfer", JoyStickConfirm);
		}

		protected override void OnDisable ()
		{
			base.OnDisable ();
			MessageManager.Instance.Unsubscribe ("UIOtherMapTransfer", JoyStickConfirm);
		}

		public void SetCurTransPort (IMap target)
		{
			curPlayerTransport = target;
		}

		bool IconNeedShow (MapIcon icon)
		{
			return icon == MapIcon.TRANSFERPOINT
				|| GetIconSpriteLayer (icon) == IconLayer.MapBase;
		}

		protected override void FreshMapIconCondition (MapIconData iconData, MapIcon icon)
		{
			if (IconNeedShow (icon)) {
				// Interaction components are decided once, when the icon object is created; a
				// later change of transport does not revisit them.
				if (iconData.iconObject == null) {
					ShowIcon (iconData, GetIconLayerParent (GetIconSpriteLayer (icon)), icon);
					GameObject iconPrefab = iconData.iconObject;
					if (iconData.imap != curPlayerTransport && icon == MapIcon.TRANSFERPOINT) {
						// The collider is what lets ShowDetails find this icon by overlap.
						var interact = iconPrefab.AddComponent<MapIconInteractTransfer> ();
						interact.SetImap (iconData.imap);
						iconPrefab.AddComponent<Selectable> ();
						iconPrefab.AddComponent<BoxCollider2D> ();
					} else {
						Selectable select = iconPrefab.GetComponent<Selectable> ();
						BoxCollider2D box2D = iconPrefab.GetComponent<BoxCollider2D> ();
						MapIconInteractTransfer transfer = iconPrefab.GetComponent<MapIconInteractTransfer> ();
                        if (select != null)
                        {
							Destroy (select);
						}
                        if (box2D != null)
                        {
							Destroy (box2D);
						}
                        if (transfer != null)
                        {
							Destroy (transfer);
						}
					}
				}
				// Runs on every refresh, so the mark sprite follows the current transport.
				if (iconData.imap != curPlayerTransport) {
					SetIcon (iconData, icon);
				} else {
					SetIcon (iconData, MapIcon.MARKICON);
				}
			}
		}


		public override void ShowDetails (Image image, MapHoverDetail details, bool isDrag,out Vector2 nearestAim)
		{

            nearestAim = Vector2.zero;
			// Icons farther than 100 local units never become nearestAim; for example, at
			// distances 40 and 70, 40 wins.
			float nearetDis=100;
			bool triggerTransfer = false;
			if (!isDrag) {
				BoxCollider2D iconCollision = image.GetComponent<BoxCollider2D> ();
				for (int i = 0; i < listIconPrefabs.Count; i++) {
					if (null == listIconPrefabs [i].iconObject) {
						continue;
					}
					if (listIconPrefabs [i].iconObject.activeSelf && listIconPrefabs [i].iconObject.GetComponent<BoxCollider2D>() != null) {
						BoxCollider2D boxCollider = listIconPrefabs [i].iconObject.GetComponent<BoxCollider2D> ();
						if (boxCollider != null) {
                            // For mouse and keyboard, nearestAim stays at zero.
                            if (InputDeviceDetector.Instance.CurDevice != InputDevice.MouseKeyboard)
							{
								var theaim = listIconPrefabs [i].iconObject.transform.position;
								var localtheaim = input.GetActiveIcon ().rectTransform.InverseTransformPoint(theaim );
								float thedis=Vector2.Distance(Vector2.zero,localtheaim  );
								if(nearetDis> thedis)
								{
									nearetDis=thedis;
									nearestAim=localtheaim;
								}
							}
							// Each overlapping icon overwrites curTransfer, so later list entries
							// take precedence.
							if (iconCollision.bounds.Intersects (boxCollider.bounds)) {
								curTransfer = listIconPrefabs [i].iconObject.GetComponent<MapIconInteractTransfer> ();
								if (curTransfer != null) {
									triggerTransfer = true;
								}
							}
						}
					}
				}
			}
			// Dragging or having no overlap clears the target.
			if (!triggerTransfer) {
				curTransfer = null;
			}
		}

		void JoyStickConfirm (object[] o)
		{
			if(curTransfer != null)
			{
				// Acts as a pointer click on the overlapped icon, passing null event data.
				curTransfer.OnPointerClick (null);
			}
		}
		
	}
}
