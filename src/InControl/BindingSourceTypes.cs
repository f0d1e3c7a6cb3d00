/*
 * Reasons a new binding is rejected, and the kinds of binding source; None is zero in both enums.
 */
namespace InControl
{
    public enum BindingSourceRejectionType
    {
        None,
        DuplicateBindingOnAction,
        DuplicateBindingOnActionSet
    }

    public enum BindingSourceType
    {
        None,
        DeviceBindingSource,
        KeyBindingSource,
        MouseBindingSource,
        UnknownDeviceBindingSource
    }
}
