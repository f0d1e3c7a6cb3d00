/*
 * Shows the serialized effect objects when a scenario load ends on the main scene and hides them
 * otherwise, listening from Start until OnDestroy.
 */
using UnityEngine;

public class EffectCtr : MonoBehaviour 
{
    [SerializeField]
    private GameObject[] mainSceneFx;

	// Use this for initialization
	void Start () {
        Cyrivan.ModuleNs.Module<Cyrivan.ScenarioNs.ScenarioModule>.Self.EndLoadEventor += LoadEnd;
        
	}
	
	void OnDestroy () {
        // Unsubscribe only while the module instance still exists during teardown.
        if (Cyrivan.ModuleNs.Module<Cyrivan.ScenarioNs.ScenarioModule>.Self != null)
            Cyrivan.ModuleNs.Module<Cyrivan.ScenarioNs.ScenarioModule>.Self.EndLoadEventor -= LoadEnd;
	}

    void LoadEnd(Cyrivan.ScenarioNs.ScenarioModule.Arg arg)
    {
        
        ActiveFx(arg.IsMain, mainSceneFx);
    }


    void ActiveFx(bool active, GameObject[] objs)
    {
        foreach (var obj in objs)
            obj.SetActive(active);
    }
}
