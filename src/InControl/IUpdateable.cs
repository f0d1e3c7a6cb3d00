/*
 * Update contract that receives a ulong tick counter and the elapsed frame time.
 */
namespace InControl
{
    public interface IUpdateable
    {
        void Update(ulong updateTick, float deltaTime);
    }
}
