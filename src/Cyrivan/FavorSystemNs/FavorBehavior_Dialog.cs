/*
 * A favor behavior that gives favor for talking to an NPC once per day; the talked flag is cleared
 * at day end and is the only state saved.
 */
using System.IO;
using UnityEngine;
using Cyrivan.ModuleNs;
using Cyrivan.FeatureNs;

namespace Cyrivan.FavorSystemNs
{
	public class FavorBehavior_Dialog : IFavorBehavior
	{
		public bool talkedToday;

		private const int GAIN_VALUE = 1;

		public int ID {
			get {
				return 1;
			}
		}

		void IFavorBehavior.Init (object[] args)
		{
		}

		object IFavorBehavior.GetHandler ()
		{
			return this;
		}

		bool IFavorBehavior.CanExecute (FavorObject favorObject, object[] args)
		{
			return !talkedToday;
		}

		object IFavorBehavior.Execute (FavorObject favorObject, object[] args)
		{
			// The gain is 1 plus the rounded TalkFavor feature modifier; if ModifyFloat returns
			// 0.6, the gain is 1 + 1 = 2.
			int gainValue = 1 + Mathf.RoundToInt (Module<FeatureModule>.Self.ModifyFloat (FeatureType.TalkFavor, new object[] { 1f }));
			Module<FavorManager>.Self.GainFavorValue (favorObject.ID, 1, gainValue, true);
			favorObject.HasCommunicated ();
			talkedToday = true;
			return null;
		}

		void IFavorBehavior.OnDayFinishedCBMethod (FavorObject favorObject)
		{
			talkedToday = false;
		}

		void IFavorBehavior.Serialize (BinaryWriter w)
		{
			w.Write (talkedToday);
		}

		void IFavorBehavior.Deserialize (BinaryReader w)
		{
			talkedToday = w.ReadBoolean ();
		}
	}
}
