/*
 * Builds a favor object for each NPC instance from its matching Gift row, attaching the gift and
 * dialog behaviors and the gift limits, then blacklists one NPC. FavorConfCreator must have loaded
 * first, because its GiftConfList is searched here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cyrivan.ModuleNs;
using Cyrivan.NpcRepositoryNs;

namespace Cyrivan.FavorSystemNs
{
	public static class FavorManagerConf
	{
		public static void Conf (FavorManager favorManager)
		{
			List<NpcData> npcDataList = Module<NpcRepository>.Self.NpcInstanceDatas;
			using (List<NpcData>.Enumerator enumerator = npcDataList.GetEnumerator ()) {
				while (enumerator.MoveNext ()) {
					NpcData current = enumerator.Current;
					// Find returns the first row with a matching Gift_ID; an NPC with no match is
					// logged and gets no favor object.
					FavorManagerConfInfo favorManagerConfInfo = Module<FavorConfCreator>.Self.GiftConfList.Find ((FavorManagerConfInfo m) => {
						return m.Gift_ID == current.giftID;
					});
					if (favorManagerConfInfo != null) {
						FavorObject favorObject = favorManager.CreateFavorObject (current.id, favorManagerConfInfo.Type, current.inital_Favor);
						favorObject.FavorBehaviorList.Add (new FavorBehavior_GiveGift ());
						favorObject.FavorBehaviorList.Add (new FavorBehavior_Dialog ());
						favorManager.InitFavorObject (current.id, new object[]
                        {
							new GiveGiftInitArg {
								MaxGiveGiftCount = favorManagerConfInfo.MaxGiveGift,
								CanGiveGift = ((favorManagerConfInfo.CanGift == 1) ? true : false)
							}
						});
					} else {
						Debug.LogError ("Not found 'Gift' table id: " + current.giftID);
					}
				}
			}
			// Runs after all objects are created.
			favorManager.AddToBlackList (FavorConstants.BlackNpc_Higgins);
		}
	}
}
