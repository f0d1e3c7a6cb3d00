/*
 * Logs scene diagnostics: it subscribes to the scenario module's end-load event to log its parent,
 * name and scene, and each frame logs the scene name whenever it differs from the one recorded at
 * Start.
 */
using UnityEngine;
using Cyrivan;
using ModuleNs = Cyrivan.ModuleNs;
using ScenarioNs = Cyrivan.ScenarioNs;

public class TreeTest : MonoBehaviour 
{
    void Start()
    {
        ModuleNs.Module<ScenarioNs.ScenarioModule>.Self.EndLoadEventor += OnChangeScene;
        lastName = gameObject.scene.name;
    }

    string lastName;
    private void Update()
    {
        if(lastName != gameObject.scene.name)
        {
            Debug.LogError("===========>>>"+gameObject.scene.name);
        }
    }
   
    private void OnChangeScene(ScenarioNs.ScenarioModule.Arg arg)
    {
        if(transform.parent != null)
            Debug.LogError("OnChangeScene " + transform.parent.name + "/" + gameObject.name + " SceneName: " + gameObject.scene.name);
        else
            Debug.LogError("OnChangeScene " + gameObject.name + " SceneName: " + gameObject.scene.name);
    }

    void OnDestroy()
    {
        // Unsubscribing keeps the module from calling OnChangeScene on this object after it is
        // destroyed.
        ModuleNs.Module<ScenarioNs.ScenarioModule>.Self.EndLoadEventor -= OnChangeScene;
        if(transform.parent != null)
            Debug.LogError("OnDestroy Treeparent " + transform.parent.name);
        else
            Debug.LogError("OnDestroy Treeparent ");
    }
}
