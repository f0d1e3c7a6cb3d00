/*
 * Observer contract that receives animation messages as strings and fall-down notices with a
 * height.
 */
namespace Cyrivan
{
    public interface IMotorObserver
    {
        void OnAnimMsg(string str);
        void OnFallDownMsg(float height);     //掉落距离
    }
}
