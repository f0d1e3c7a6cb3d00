/*
 * Holds dialog configuration as a ScriptableObject that is loaded from Resources by name and
 * cached in a static field. Each dialog slot wraps a ConvBaseTransIdGroup, which pairs a
 * conversation base ID with several alternative groups of translation IDs. GetRandomTransGroup
 * picks one of those groups uniformly. The end-of-game slots hold one group per outcome, such as
 * all correct, partly correct or not paid.
 */
using System;
using UnityEngine;
using Cyrivan.NpcRepositoryNs;
using Cyrivan.OrderDishesNs;

namespace Cyrivan.EngagementsNs.GameNs
{
	[CreateAssetMenu(fileName = "OrderDishesGameDialogConfigAsset",menuName = "GameAsset/OrderDishesGameDialogConfigAsset")]
	public class OrderDishesGameDialogConfigAsset : ScriptableObject 
	{
		private static OrderDishesGameDialogConfigAsset instance;
		public StartChoiceDialogNpcChoice playerPredialog;
		public StartChoiceDialogNpcChoice npcChoice;
		public StartChoiceDialogPlayerChoice playerChoice;
		public EndChoiceDialogNpc EndChoiceNormalDishesCount;
		public EndChoiceDialogNpc EndChoiceExceedDishesCount;
		public EndChoiceDialogNpc EndChoiceLessDishesCount;

		public static OrderDishesGameDialogConfigAsset Instance
		{
			get
			{
				// When the asset is absent, a message is logged and null is returned. Because
				// instance stays null, the load is tried again on the next access.
				if(instance == null)
				{
                    instance = Resources.Load("OrderDishesGameDialogConfigAsset") as OrderDishesGameDialogConfigAsset;
				}
				if(instance==null)
				{
					Debug.Log("Not Exist");
				}
				return instance;
			}
		}

		#region Serializable Structs
		[Serializable]
		public class StartChoiceDialogPlayerPre
		{
			public ConvBaseTransIdGroup group;
		}

		[Serializable]
		public class StartChoiceDialogNpcChoice
		{
			public ConvBaseTransIdGroup group;
		}

		[Serializable]
		public class StartChoiceDialogPlayerChoice
		{
			public ConvBaseTransIdGroup group;
		}

		[Serializable]
		public class EndChoiceDialogNpc
		{
			public ConvBaseTransIdGroup allCorrect;
			public ConvBaseTransIdGroup correct3to4;
			public ConvBaseTransIdGroup correctLessThan3;
			public ConvBaseTransIdGroup scoreEnough;
			public ConvBaseTransIdGroup scoreNotEnough;
			public ConvBaseTransIdGroup notPaid;
		}

		[Serializable]
		public class ConvBaseTransIdGroup
		{
			public int convBaseId;
			public TransIdGroup[] transGroups;

			public TransIdGroup GetRandomTransGroup()
			{
				// The index lies in 0 to Length - 1 because the int overload of Random.Range
				// excludes its upper bound.
				int result = UnityEngine.Random.Range(0,transGroups.Length);
				return transGroups[result];
			}
		}
			
		[Serializable]
		public class TransIdGroup
		{
			public int[] TransIds;
		}
		#endregion
	}

}
