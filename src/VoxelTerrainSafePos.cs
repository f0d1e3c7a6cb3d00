/*
 * Keeps an object out of solid voxel terrain while the current scenario is "VoxelDungeon" and a
 * VoxelTerrainManager exists. Each frame it tests the transform's position with CheckPosSafe. A
 * safe position becomes the stored return point. Unsafe positions are recorded only when no
 * neighbouring cell is safe either. Once a sixth distinct unsafe position appears, the object's
 * motion is stopped, it is moved back to the stored point, and that point is raised for the next
 * reset.
 */
using Cyrivan.ModuleNs;
using Cyrivan.ScenarioNs;
using UnityEngine;
using System.Collections.Generic;

public class VoxelTerrainSafePos : MonoBehaviour
{
    public Transform Trans;

    /// <summary>
    /// Number of distinct unsafe samples tolerated; the next distinct one after these triggers the
    /// reset.
    /// </summary>
    const int CntUnsafePos = 5;
    /// <summary>
    /// Return point, stored half a unit above the safe sample; before any safe sample it is
    /// Vector3.zero.
    /// </summary>
    Vector3 _lastSafePos;
    /// <summary>
    /// Unsafe samples gathered since the last safe one, each at least 1 unit from the others;
    /// emptied on a safe sample and after every reset.
    /// </summary>
    List<Vector3> _lstUnsafePos = new List<Vector3>(CntUnsafePos);

    /// <summary>
    /// Rounds the points 0.5 and 1.5 above pos to voxel cells, e.g. pos.y 2.2 checks cells y 3 and
    /// 4; either cell failing makes the position unsafe.
    /// </summary>
    bool CheckPosSafe(Vector3 pos)
    {
        int posX, posY, posZ;

        VoxelTerrainUtils.WorldPos2Local(pos.x, pos.y + 0.5f, pos.z, out posX, out posY, out posZ);

        // A cell at index 0 or below, or one whose Volume is 128 or more, fails the test.
        if (posY <= 0 || VoxelTerrainManager.GetInstance.ReadVoxel(posX, posY, posZ).Volume >= 128)
        {
            return false;
        }

        VoxelTerrainUtils.WorldPos2Local(pos.x, pos.y + 1.5f, pos.z, out posX, out posY, out posZ);

        if (posY <= 0 || VoxelTerrainManager.GetInstance.ReadVoxel(posX, posY, posZ).Volume >= 128)
        {
            return false;
        }

        return true;
    }

    bool NeedCheck()
    {
        return Module<ScenarioModule>.Self.CurrentScenarioName == "VoxelDungeon";
    }

    void Update()
    {
        if (null == VoxelTerrainManager.GetInstance)
        {
            return;
        }

        if (!NeedCheck())
        {
            return;
        }

        Vector3 curPos = Trans.position;

        // Moving less than 1 unit from the return point skips all checks, so nothing is
        // re-evaluated near it.
        if ((curPos - _lastSafePos).sqrMagnitude < 1f)
        {
            return;
        }

        if (CheckPosSafe(curPos))
        {
            _lastSafePos = curPos + 0.5f * Vector3.up;

            _lstUnsafePos.Clear();
        }
        else
        {
            // If any cell in the 3x3 horizontal ring around the position is safe, the object is
            // treated as near open space and nothing is recorded.
            for (int i = -1; i <= +1; ++i)
            {
                for (int j = -1; j <= +1; ++j)
                {
                    if (CheckPosSafe(curPos + new Vector3(i, 0, j)))
                    {
                        return;
                    }
                }
            }

            // Near-duplicate samples do not count toward the limit, so jitter in one spot cannot
            // trigger a reset.
            for (int i = 0; i < _lstUnsafePos.Count; ++i)
            {
                if ((curPos - _lstUnsafePos[i]).sqrMagnitude < 1f)
                {
                    return;
                }
            }

            if (_lstUnsafePos.Count < CntUnsafePos)
            {
                _lstUnsafePos.Add(curPos);
            }
            else
            {
                // Motion is cleared before teleporting, through the CharacterController if
                // present, otherwise through the Rigidbody.
                var cc = Trans.GetComponent<CharacterController>();

                if (null != cc)
                {
                    cc.SimpleMove(Vector3.zero);
                }
                else
                {
                    var rg = Trans.GetComponent<Rigidbody>();

                    if (null != rg)
                    {
                        rg.velocity = Vector3.zero;
                    }
                }

				Trans.position = _lastSafePos;

                // Each reset lifts the return point by one unit until its y reaches 1500, so
                // repeated resets land higher each time.
                if (_lastSafePos.y < 1500f)
                {
                    _lastSafePos.y+=1;
                }

                _lstUnsafePos.Clear();
            }
        }
    }
}
