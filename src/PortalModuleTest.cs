/*
 * MonoBehaviour with an ExposeMethod CreatePortal that does nothing when called.
 */
using UnityEngine;
using Cyrivan.PortalNs;
using Cyrivan.ScenarioNs;
using Cyrivan.ModuleNs;

public class PortalModuleTest : MonoBehaviour
{
    [ExposeMethod]
    private void CreatePortal()
    {

    }
}
