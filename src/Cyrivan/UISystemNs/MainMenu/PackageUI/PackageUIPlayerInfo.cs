/*
 * Displays the player's equipped items, stats and a rotatable 3D preview of the player model, and
 * lets the player select or unequip slots. OnEnable caches the level object, writes the name and
 * level, rebuilds the equipment icons and model, and subscribes to every slot's events; OnDisable
 * undoes those subscriptions and destroys the preview camera. Update polls the stats every frame
 * but rewrites a text or slider only when its cached value differs. Slot indices 0–5 mean head,
 * cloth, pants and accessories 0–2 in the same order in FreshSelect, UnEquip, FreshEquip and the
 * hint background array.
 */
using Cyrivan.ModuleNs;
using Cyrivan.UISystemNs.Grid;
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Cyrivan.ItemSystem;
using Cyrivan.LevelNs;

namespace Cyrivan.UISystemNs.MainMenu.PackageUI
{
	public class PackageUIPlayerInfo : MonoBehaviour
	{
		[SerializeField]
		GameObject playerTexture;
		public GridEquipment equipHead;
		public GridEquipment equipCloth;
		public GridEquipment equipPants;
		/// <summary>
		/// FreshSelect, SetCanEquipHint and FreshEquip index this array directly at 0, 1 and 2, so
		/// it must hold at least three slots.
		/// </summary>
		public GridEquipment[] equipAccessory;

		/// <summary>
		/// Indexed 0–5 by SetEquipSprite; an entry is shown only while its slot is empty.
		/// </summary>
		[SerializeField]
		Image[] equipHintBg;

		public Collider2D colHead;
		public Collider2D colCloth;
		public Collider2D colPants;
		public Collider2D[] colAccessory;

		[SerializeField]
		TextMeshProUGUI playerName;
		[SerializeField]
		TextMeshProUGUI playerLevel;
		[SerializeField]
		UISlider lvlSlider;
		[SerializeField]
		TextMeshProUGUI lvlValueText;
		[SerializeField]
		UISlider hpSlider;
		[SerializeField]
		UISlider cpSlider;
		[SerializeField]
		UISlider vpSlider;
		[SerializeField]
		TextMeshProUGUI hpText;
		[SerializeField]
		TextMeshProUGUI cpText;
		[SerializeField]
		TextMeshProUGUI vpText;
		[SerializeField]
		TextMeshProUGUI attackText;
		[SerializeField]
		TextMeshProUGUI defText;
		/// <summary>
		/// Values last written to the UI; FreshPlayerInfo compares the live values against these so
		/// texts and sliders are only touched on change.
		/// </summary>
		int lvlCur;
		int lvlNeed;
		int hp;
		int maxHp;
		int cp;
		int maxCp;
		int vp;
		int maxVp;
		int attack;
		int defence;

		/// <summary>
		/// -1 means no slot is currently highlighted.
		/// </summary>
		int curIndex = -1;
		public Action<int> OnSelect;
		public Action OnUnequip;

		CamRotateCtr uiCamCtr;
		Animator modelAnime;
		public Transform modelTrans;
		ExpLevel level;

		void OnEnable()
		{
			// FreshPlayerInfo reads level every frame, so the actor's Level must be an ExpLevel or
			// those reads fail on null.
			level = Module<Player>.Self.actor.Level as ExpLevel;
			// Passing null switches off the can-equip hint on all six slots.
			SetCanEquipHint(null);
			playerName.text = Module<Player>.Self.actor.actorName;
			playerLevel.text = "Lv." + Module<Player>.Self.ActorLevel;


			FreshEquip();
			equipHead.onSelectBg += SelectBg;
			equipCloth.onSelectBg += SelectBg;
			equipPants.onSelectBg += SelectBg;
			equipHead.onRightClick += UnEquip;
			equipCloth.onRightClick += UnEquip;
			equipPants.onRightClick += UnEquip;
			equipHead.onJoystickClick += UnEquip;
			equipCloth.onJoystickClick += UnEquip;
			equipPants.onJoystickClick += UnEquip;
			foreach (GridEquipment accessory in equipAccessory)
			{
				accessory.onSelectBg += SelectBg;
				accessory.onRightClick += UnEquip;
				accessory.onJoystickClick += UnEquip;
			}
			// A change of the item bar's use index rebuilds the preview one frame later rather
			// than immediately.
			Module<Player>.Self.bag.itemBar.OnUseIndexChange += StartFreshModelNextFrame;
			FreshPlayerInfo();
		}

		void Update()
		{
			FreshPlayerInfo();
		}

		void FreshPlayerInfo()
		{
			// Example: exp 30 and nextLevelExp 120 give the text "30/120" and a slider value of
			// 0.25.
			if (lvlCur != level.exp || lvlNeed != level.nextLevelExp)
			{
				lvlCur = level.exp;
				lvlNeed = level.nextLevelExp;
				lvlValueText.text = string.Format("{0}/{1}", lvlCur, lvlNeed);
				lvlSlider.Value = (float)lvlCur / lvlNeed;
			}
			// Max values are truncated by the int cast, so an HpMax of 99.7 is shown and compared
			// as 99.
			if (hp != Module<Player>.Self.actor.intHp || maxHp != (int)Module<Player>.Self.actor.attribute.Data.HpMax)
			{
				hp = Module<Player>.Self.actor.intHp;
				maxHp = (int)Module<Player>.Self.actor.attribute.Data.HpMax;
				hpText.text = hp + "/" + maxHp;
				hpSlider.Value = Module<Player>.Self.actor.hpPercent;
			}
			if (cp != Module<Player>.Self.actor.intCp || maxCp != (int)Module<Player>.Self.actor.attribute.Data.CpMax)
			{
				cp = Module<Player>.Self.actor.intCp;
				maxCp = (int)Module<Player>.Self.actor.attribute.Data.CpMax;
				cpText.text = cp + "/" + maxCp;
				cpSlider.Value = Module<Player>.Self.actor.cpPercent;
			}
			if (vp != Module<Player>.Self.actor.IntVp || maxVp != (int)Module<Player>.Self.actor.attribute.Data.VpMax)
			{
				vp = Module<Player>.Self.actor.IntVp;
				maxVp = (int)Module<Player>.Self.actor.attribute.Data.VpMax;
				vpText.text = vp + "/" + maxVp;
				// Unlike HP and CP, which use the actor's percent properties, the VP fill is
				// computed here from the two truncated ints.
				vpSlider.Value = (float)vp / maxVp;
			}
			if (attack != (int)Module<Player>.Self.actor.attribute.Data.Attack)
			{
				attack = (int)Module<Player>.Self.actor.attribute.Data.Attack;
				attackText.text = attack.ToString();
			}
			if (defence != (int)Module<Player>.Self.actor.attribute.Data.Defence)
			{
				defence = (int)Module<Player>.Self.actor.attribute.Data.Defence;
				defText.text = defence.ToString();
			}
		}

		/// <summary>
		/// Forwards the index to OnSelect and switches off the previously highlighted slot if it
		/// differs; the new slot's own highlight is not set here.
		/// </summary>
		void SelectBg(int index)
		{
			if (OnSelect != null)
				OnSelect(index);

			if (curIndex >= 0 && index != curIndex)
				FreshSelect(curIndex, false);
			curIndex = index;
		}
		void FreshSelect(int index, bool show)
		{
			// Indices outside 0–5, including -1, match no case and change nothing.
			switch (index)
			{
				case 0:
					equipHead.SelectBg(show);
					break;
				case 1:
					equipCloth.SelectBg(show);
					break;
				case 2:
					equipPants.SelectBg(show);
					break;
				case 3:
					equipAccessory[0].SelectBg(show);
					break;
				case 4:
					equipAccessory[1].SelectBg(show);
					break;
				case 5:
					equipAccessory[2].SelectBg(show);
					break;
			}
		}

		/// <summary>
		/// Every hint is cleared first, so at most one equipment type is hinted at a time; an
		/// accessory lights all three accessory slots, a shoe lights the pants slot, and any other
		/// type leaves all hints off.
		/// </summary>
		public void SetCanEquipHint(ItemEquipmentCmpt cmpt)
		{
			equipHead.ShowCanEquipHint(false);
			equipCloth.ShowCanEquipHint(false);
			equipPants.ShowCanEquipHint(false);
			equipAccessory[0].ShowCanEquipHint(false);
			equipAccessory[1].ShowCanEquipHint(false);
			equipAccessory[2].ShowCanEquipHint(false);
			if (cmpt == null)
				return;

			switch (cmpt.EquipType)
			{
				case ItemEquipType.Helmet:
					equipHead.ShowCanEquipHint(true);
					break;
				case ItemEquipType.Cloth:
					equipCloth.ShowCanEquipHint(true);
					break;
				case ItemEquipType.Shoe:
					equipPants.ShowCanEquipHint(true);
					break;
				case ItemEquipType.Accessory:
					equipAccessory[0].ShowCanEquipHint(true);
					equipAccessory[1].ShowCanEquipHint(true);
					equipAccessory[2].ShowCanEquipHint(true);
					break;
			}
		}
		/// <summary>
		/// Turns off every slot highlight and resets curIndex so SelectBg will not try to clear a
		/// stale slot.
		/// </summary>
		public void ClearSelect()
		{
			equipHead.SelectBg(false);
			equipCloth.SelectBg(false);
			equipPants.SelectBg(false);
			foreach (GridEquipment accessory in equipAccessory)
			{
				accessory.SelectBg(false);
			}
			curIndex = -1;
		}
		/// <summary>
		/// Empties the equipment slot for the index; an index outside 0–5 clears nothing but still
		/// raises OnUnequip and refreshes the icons and model.
		/// </summary>
		public void UnEquip(int index)
		{
			switch (index)
			{
				case 0:
					Module<Player>.Self.bag.EquipSlot.SetTableSlot(ActorEquip.EEquipSlot.Head, null);
					break;
				case 1:
					Module<Player>.Self.bag.EquipSlot.SetTableSlot(ActorEquip.EEquipSlot.Body, null);
					break;
				case 2:
					Module<Player>.Self.bag.EquipSlot.SetTableSlot(ActorEquip.EEquipSlot.Foot, null);
					break;

				case 3:
					Module<Player>.Self.bag.EquipSlot.SetTableSlot(ActorEquip.EEquipSlot.Accessory1, null);
					break;
				case 4:
					Module<Player>.Self.bag.EquipSlot.SetTableSlot(ActorEquip.EEquipSlot.Accessory2, null);
					break;
				case 5:
					Module<Player>.Self.bag.EquipSlot.SetTableSlot(ActorEquip.EEquipSlot.Accessory3, null);
					break;
			}
			if (OnUnequip != null)
				OnUnequip();

			FreshEquip();
		}

		/// <summary>
		/// Rebuilds all six icons from the bag's equipment slots, then rebuilds the preview so the
		/// model shows the current gear.
		/// </summary>
		public void FreshEquip()
		{
			SetEquipSprite(equipHead.clickIcon, ActorEquip.EEquipSlot.Head);
			SetEquipSprite(equipCloth.clickIcon, ActorEquip.EEquipSlot.Body);
			SetEquipSprite(equipPants.clickIcon, ActorEquip.EEquipSlot.Foot);
			SetEquipSprite(equipAccessory[0].clickIcon, ActorEquip.EEquipSlot.Accessory1);
			SetEquipSprite(equipAccessory[1].clickIcon, ActorEquip.EEquipSlot.Accessory2);
			SetEquipSprite(equipAccessory[2].clickIcon, ActorEquip.EEquipSlot.Accessory3);

			FreshModel();
		}

		/// <summary>
		/// The icon and the empty-slot hint background are opposites: an equipped item shows its
		/// sprite and hides the background, an empty slot hides the icon and shows the background.
		/// </summary>
		void SetEquipSprite(Image img, ActorEquip.EEquipSlot type)
		{
			ItemObject Object = Module<Player>.Self.bag.EquipSlot.GetItemObect(type);

			if (Object != null)
			{
				img.sprite = UIUtils.GetSpriteByPath(Object.ItemBase.IconPath);
				img.gameObject.SetActive(true);
			}
			else
			{
				img.gameObject.SetActive(false);
			}
			switch (type)
			{
				case ActorEquip.EEquipSlot.Head:
					equipHintBg[0].gameObject.SetActive(Object == null);
					break;
				case ActorEquip.EEquipSlot.Body:
					equipHintBg[1].gameObject.SetActive(Object == null);
					break;
				case ActorEquip.EEquipSlot.Foot:
					equipHintBg[2].gameObject.SetActive(Object == null);
					break;
				case ActorEquip.EEquipSlot.Accessory1:
					equipHintBg[3].gameObject.SetActive(Object == null);
					break;
				case ActorEquip.EEquipSlot.Accessory2:
					equipHintBg[4].gameObject.SetActive(Object == null);
					break;
				case ActorEquip.EEquipSlot.Accessory3:
					equipHintBg[5].gameObject.SetActive(Object == null);
					break;

			}
		}

		/// <summary>
		/// The index argument is ignored; it exists so the method fits the item bar's int event.
		/// </summary>
		public void StartFreshModelNextFrame(int index = -1)
		{
			StartCoroutine(FreshModelNextFrame());
		}

		/// <summary>
		/// Yields one frame before rebuilding the model.
		/// </summary>
		public IEnumerator FreshModelNextFrame()
		{
			yield return null;
			FreshModel();
		}

		[ExposeMethod]
		public void ModelPlayAnimation(string anim, bool value)
		{
			if (modelAnime != null)
				modelAnime.SetBool(anim, value);
		}

		[ExposeMethod]
		public void FreshModel()
		{
			if (playerTexture == null)
				return;

			if (uiCamCtr != null)
			{
				GameUtils.ClearChildren(uiCamCtr.target.gameObject);
			}
			else
			{
				GameObject camObj = ResManager.Load("Prefabs/PlayerCam");
				GameObject obj = GameUtils.AddChild(null, camObj, false);
				uiCamCtr = obj.GetComponent<CamRotateCtr>();
				obj.transform.position = new Vector3(-10000, 0, 0);
			}

			if (Module<Player>.Self.actor.modelRoot != null)
			{
				GameObject obj = GameUtils.AddChild(uiCamCtr.target.gameObject, Module<Player>.Self.actor.modelRoot, false);
				modelTrans = obj.transform;
				SkinnedMeshRenderer smr = obj.GetComponent<SkinnedMeshRenderer>();
				// Dither is turned off and the albedo set to white on every material of the root
				// skinned mesh.
				Material[] mates = smr.materials;
				for (int i = 0; i < mates.Length; i++)
				{
					mates[i].SetFloat("_UseDither", 0);
					mates[i].SetColor("_AlbedoColor", Color.white);
				}
				Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
				// Destroys the GameObject of every renderer other than the root skinned mesh,
				// leaving only the body mesh visible.
				for (int i = 0; i < renderers.Length; i++)
				{
					if (renderers[i] != smr)
						Destroy(renderers[i].gameObject);
				}
				GameUtils.ClearMono(obj, true);
				modelAnime = obj.GetComponentInChildren<Animator>();
				// Unscaled time keeps the preview animating while Time.timeScale is zero, and
				// AlwaysAnimate keeps it animating even when it is not visible to a camera.
				modelAnime.updateMode = AnimatorUpdateMode.UnscaledTime;
				modelAnime.cullingMode = AnimatorCullingMode.AlwaysAnimate;
				modelAnime.SetBool("OnGround", true);

				playerTexture.SetActive(true);
				// The copy and all its children are moved to layer 12.
				GameUtils.SetLayer(obj, 12, true);
			}
		}

		void OnDisable()
		{
			// After Destroy, Unity's overloaded null check makes uiCamCtr compare equal to null,
			// so the next FreshModel loads a new camera.
			if (uiCamCtr != null)
			{
				Destroy(uiCamCtr.gameObject);
			}

			equipHead.onSelectBg -= SelectBg;
			equipCloth.onSelectBg -= SelectBg;
			equipPants.onSelectBg -= SelectBg;
			equipHead.onRightClick -= UnEquip;
			equipCloth.onRightClick -= UnEquip;
			equipPants.onRightClick -= UnEquip;
			equipHead.onJoystickClick -= UnEquip;
			equipCloth.onJoystickClick -= UnEquip;
			equipPants.onJoystickClick -= UnEquip;
			foreach (GridEquipment accessory in equipAccessory)
			{
				accessory.onSelectBg -= SelectBg;
				accessory.onRightClick -= UnEquip;
				accessory.onJoystickClick -= UnEquip;
			}
			// Guards the unsubscribe for the case where the Player module no longer exists.
			if (Module<Player>.Self != null)
				Module<Player>.Self.bag.itemBar.OnUseIndexChange -= StartFreshModelNextFrame;

		}
	}
}
