// Stand-in for Behavior Designer's ExternalBehavior (BehaviorDesigner.Runtime): a tree asset,
// kept here as the variables it declares.
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public class ExternalBehavior : ScriptableObject
    {
        public List<SharedVariable> variables = new List<SharedVariable>();
    }
}
