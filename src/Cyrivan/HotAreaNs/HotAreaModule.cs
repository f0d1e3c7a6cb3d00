/*
 * Keeps a list of registered agents and counts down a timer for each one every frame. When an
 * agent's timer runs out, the agent is told its straight-line distance to the hot position, and
 * the timer restarts from the agent's own interval. The hot position is set from outside through
 * SetHotPos and stays at the origin until then. The list is created in OnInit, so Add and Remove
 * need the module to be initialised first.
 */
using UnityEngine;
using System.Collections.Generic;
using Cyrivan.ModuleNs;

namespace Cyrivan.HotAreaNs
{
    public class HotAreaModule : UpdatableModule<HotAreaModule>
    {
        private List<Item> items;
        private Vector3 hotPos;

        protected override void OnInit()
        {
            base.OnInit();
            items = new List<Item>(10);
        }

        protected override void Update()
        {
            // Before OnInit has run there is no list, so the frame is skipped.
            if(items == null)
            {
                return;
            }
            float deltaTime = Time.deltaTime;
            for (int i = 0; i < items.Count; ++i)
            {
                items[i].Tick(deltaTime, hotPos);
            }
        }

        public void Add(IAgent agent)
        {
            Item item = new Item(agent);
            items.Add(item);
        }

        public void Remove(IAgent agent)
        {
            // Removes every entry wrapping this agent, so an agent added twice is cleared in one
            // call.
            items.RemoveAll(item => item.IsAgent(agent));
        }

        public void SetHotPos(Vector3 hotPos)
        {
            this.hotPos = hotPos;
        }

        private class Item
        {
            private Cyrivan.HotAreaNs.IAgent agent;

            private float nextCheckTime;

            public Item(Cyrivan.HotAreaNs.IAgent agent)
            {
                this.agent = agent;
            }

            float GetInterval()
            {
                return agent.GetInterval();
            }

            public bool IsAgent(IAgent agent)
            {
                return this.agent == agent;
            }

            void Check(Vector3 hotPos)
            {
                Vector3 b = hotPos - agent.GetPos();
                float dis = b.magnitude;
                agent.Distance(dis);
            }

            public void ZeroDistance()
            {
                agent.Distance(Mathf.Epsilon);
            }

            public void Tick(float deltaTime, Vector3 hotPos)
            {
                // nextCheckTime starts at 0, so a new item is checked on its first tick; with an
                // interval of 2 it is then checked again about every 2 seconds of frame time.
                nextCheckTime -= deltaTime;

                if (nextCheckTime <= 0)
                {
                    nextCheckTime = GetInterval();
                    Check(hotPos);
                }
            }

        }
    }

}
