/*
 * Tracks one queued production order: how many units it makes, the seconds each takes, and a 0–1
 * progress over the whole batch. The machine's update loop feeds elapsed time into AddTime, which
 * raises progress and sends a per-machine finish message whenever a whole unit completes. TakeItem
 * then removes the finished units and rescales progress over the units still unfinished.
 */
using System;
using UnityEngine;

[System.Serializable]
public class AutomataItem{
    /// <summary>
    /// 制作物ID
    /// </summary>
    [SerializeField]
    public int itemId;
    /// <summary>
    /// 数量
    /// </summary>
    [SerializeField]
    public int count;
    /// <summary>
    /// 制作时间
    /// </summary>
    [SerializeField]
    public float costTime;
    /// <summary>
    /// 进度
    /// </summary>
    [SerializeField]
    public float progress;
    /// <summary>
    /// Batch time left is (1 - progress) * count * costTime; e.g. count 4, costTime 10, progress
    /// 0.5 leaves 20. With add 25 the batch completes, costM is 20 and 5 is returned for the next
    /// item. With add 5 and speedBuffer 1, progress rises by 5/10/4 to 0.625, and 0 is returned.
    /// Progress within 0.49 scaled seconds of 1 snaps to 1. The message is sent only when the
    /// completed-unit count changes.
    /// </summary>
    public float AddTime(float add,int machineId,out float costM,float speedBuffer)
    {
        int lastResult = (int)(progress * count);
        if ((1 - progress) * count * costTime < add)
        {

            float r = add - (1 - progress) * count * costTime;
            costM = (1 - progress) * count * costTime;
            progress = 1;
            Cyrivan.MessageSystem.MessageManager.Instance.Dispatch("FinishItemInMachine" + machineId, new object[] { machineId}, Cyrivan.MessageSystem.DispatchType.IMME,2f);
            return r;
        }
        else
        {
            progress += add / costTime / count * speedBuffer;
            progress = Mathf.Clamp01(progress);
            if (progress + 0.49f / costTime / count * speedBuffer > 1)
            {
                progress = 1;
            }
            costM = add;
            int result = GetResult();
            if (result != lastResult)
            {
                Cyrivan.MessageSystem.MessageManager.Instance.Dispatch("FinishItemInMachine" + machineId, new object[] { machineId}, Cyrivan.MessageSystem.DispatchType.IMME,2f);
            }

        }
        return 0f;
    }

    /// <summary>
    /// Keeps the unfinished remainder: count 5 at progress 0.6 leaves 2 unfinished; after taking 3,
    /// count 2 gives progress 0. Taking every unit makes count 0 and progress 0.
    /// </summary>
    public void TakeItem() {
        float all = (1f - progress) * count;
        count -= GetResult();
        progress = count > 0 ? 1 - Mathf.Clamp01(all / count) : 0f;
    }
    /// <summary>
    /// 获取结果
    /// </summary>
    public int GetResult()
    {
        return (int)(progress * count);
    }

    /// <summary>
    /// Finished units including the fraction of the unit in progress, e.g. 2.5 for count 4 at
    /// progress 0.625.
    /// </summary>
    public float GetLastCount()
    {
        return progress * count;
    }
}
