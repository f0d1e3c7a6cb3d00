/*
 * Relays each of its Unity lifecycle messages to the matching inspector-assigned UnityEvent, so
 * listeners wired in the scene run on awake, start, enable, disable and destroy.
 */
using System;
using Cyrivan;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

public class MonoInvoker : MonoBehaviour
{
    public UnityEvent awake;
    public UnityEvent start;
    public UnityEvent onEnable;
    public UnityEvent onDisable;
    public UnityEvent onDestroy;
    private int preSelection;
    
    
    void Awake()
    {
        awake.Invoke();
    }

    void Start()
    {
        start.Invoke();
    }

    void OnEnable()
    {
        onEnable.Invoke();
    }

    void OnDisable()
    {
        onDisable.Invoke();
    }

    void OnDestroy()
    {
        onDestroy.Invoke();
    }
}
