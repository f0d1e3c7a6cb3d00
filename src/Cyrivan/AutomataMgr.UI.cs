/*
 * Fills in AutomataMgr's OpenMenu by switching the UI state manager to the automata machine
 * screen.
 */
using Cyrivan.UISystemNs;

namespace Cyrivan
{
    public partial class AutomataMgr
    {
        partial void OpenMenu()
        {
            UIStateMgr.Instance.ChangeStateByType(UIStateMgr.StateType.AutomataMachine);
        }
    }
}
