/*
 * Pluggable favor behaviour with an ID. It is initialised from arguments, checked and run against
 * a favor object, called when the day finishes, and saved or loaded through binary streams.
 */
using UnityEngine;

namespace Cyrivan.FavorSystemNs
{
    public interface IFavorBehavior
    {
        int ID
        {
            get;
        }

        void Init(object[] args);
        bool CanExecute(FavorObject favorObject, object[] args);
        object Execute(FavorObject favorObject, object[] args);
        object GetHandler();

        #region 觐见
        void OnDayFinishedCBMethod(FavorObject favorObject);
        #endregion

        #region 档案
        void Serialize(System.IO.BinaryWriter w);
        void Deserialize(System.IO.BinaryReader r);
        #endregion
    }
}
