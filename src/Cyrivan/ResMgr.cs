using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan
{
    /// <summary>
    /// Loads resources in the background, one a frame, the highest priority first; a cancelled
    /// request never calls back.
    /// </summary>
    public class ResMgr : Singleton<ResMgr>
    {
        class Request
        {
            public string path;
            public Action<UnityEngine.Object> callback;
            public int priority;
        }

        private readonly List<Request> queue = new List<Request>();
        private bool running;

        /// <summary>
        /// With immediate the load and the callback happen before the call returns (and null is
        /// returned); otherwise the returned handle can cancel the request.
        /// </summary>
        public object LoadAsync(string path, Action<UnityEngine.Object> callback, bool immediate, int priority)
        {
            if (immediate)
            {
                callback(Resources.Load(path));
                return null;
            }
            Request request = new Request { path = path, callback = callback, priority = priority };
            queue.Add(request);
            if (!running)
            {
                running = true;
                Singleton<TaskRunner>.Instance.StartCoroutine(Run());
            }
            return request;
        }

        public void CancelAsyncLoad(object handler)
        {
            queue.Remove(handler as Request);
        }

        IEnumerator Run()
        {
            while (queue.Count > 0)
            {
                yield return null;
                if (queue.Count == 0)
                {
                    break;
                }
                Request next = queue[0];
                foreach (Request request in queue)
                {
                    if (request.priority > next.priority)
                    {
                        next = request;
                    }
                }
                queue.Remove(next);
                next.callback(Resources.Load(next.path));
            }
            running = false;
        }
    }
}
