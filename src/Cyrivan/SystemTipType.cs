/*
 * Severity of a system tip: warning or danger.
 */
namespace Cyrivan
{
    public enum SystemTipType
    {
        warning,
        danger,
    }
}
