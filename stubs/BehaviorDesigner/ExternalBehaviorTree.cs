// Stand-in for Behavior Designer's ExternalBehaviorTree (BehaviorDesigner.Runtime): the tree asset
// type that AI files load as.
namespace BehaviorDesigner.Runtime
{
    public class ExternalBehaviorTree : ExternalBehavior
    {
    }
}
