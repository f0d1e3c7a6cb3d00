using System;
using System.Collections.Generic;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.IndicatorNs
{
    /// <summary>
    /// Keeps the things that show an overhead indicator (actors, breakable items), in the order
    /// they were added, and tells listeners of each one added or removed.
    /// </summary>
    public class IndicatorMgr : Module<IndicatorMgr>
    {
        public class Arg
        {
            public bool isAdd;
            public IIndicator indicator;
        }

        public event Action<Arg> eventor;

        private readonly List<IIndicator> indicators = new List<IIndicator>();

        public int count
        {
            get { return indicators.Count; }
        }

        public IIndicator Get(int index)
        {
            return indicators[index];
        }

        /// <summary>
        /// Adding one already kept does nothing.
        /// </summary>
        public void Add(IIndicator indicator)
        {
            if (indicators.Contains(indicator))
            {
                return;
            }
            indicators.Add(indicator);
            Raise(true, indicator);
        }

        public void Remove(IIndicator indicator)
        {
            if (indicators.Remove(indicator))
            {
                Raise(false, indicator);
            }
        }

        /// <summary>
        /// Where the key hints of the target the interact button acts on show (zero when none).
        /// </summary>
        public Vector3 tooltipPos
        {
            get
            {
                IInteractBtn target = Module<InteractBtnMgr>.Self.Current;
                return target != null ? target.GetTooltipPos() : Vector3.zero;
            }
        }

        public int GetTooltipCount()
        {
            return Tooltips().Length;
        }

        public TooltipItem GetTooltip(int index)
        {
            return Tooltips()[index];
        }

        private TooltipItem[] Tooltips()
        {
            IInteractBtn target = Module<InteractBtnMgr>.Self.Current;
            TooltipItem[] items = target != null ? target.GetTooltipItems() : null;
            return items ?? new TooltipItem[0];
        }

        private void Raise(bool isAdd, IIndicator indicator)
        {
            if (eventor != null)
            {
                eventor(new Arg { isAdd = isAdd, indicator = indicator });
            }
        }
    }
}
