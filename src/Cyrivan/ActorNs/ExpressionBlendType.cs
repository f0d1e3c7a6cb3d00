/*
 * Each value pairs how the previous expression leaves with how the new one enters.
 */
namespace Cyrivan.ActorNs
{
    public enum ExpressionBlendType
    {
        PreImmediately_NewInCurve,
        PreOutCurve_NewImmediately,
        PreOutCurve_NewInCurve,
        PreImmediately_NewImmediately,

        Max
    }
}
