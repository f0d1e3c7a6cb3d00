/*
 * Contract that lets a target report which plugin ids affect it and receive a change in each id's
 * active state.
 */
using System.Collections.Generic;
using UnityEngine;
using Cyrivan;

namespace Cyrivan
{
    public interface IHomePluginEffectTarget
    {
        List<int> GetTargetEffectPluginIds();
        void PluginIdStateChange(int id, bool active);
    }
}
