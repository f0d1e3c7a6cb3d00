/*
 * An agent with a position and an interval that receives distance values.
 */
using UnityEngine;

namespace Cyrivan.HotAreaNs
{
    public interface IAgent
    {

        float GetInterval();
        Vector3 GetPos();
        void Distance(float distance);//内部调用 HotArea.AddDistance 
    }
}
