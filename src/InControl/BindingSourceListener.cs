/*
 * Listener contract that resets itself and produces a BindingSource from listen options and a
 * device.
 */
namespace InControl
{
    public interface BindingSourceListener
    {
        void Reset();
        BindingSource Listen(BindingListenOptions listenOptions, InputDevice device);
    }
}
