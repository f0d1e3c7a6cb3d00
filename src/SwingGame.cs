/*
 * Wraps the swing prefab as a mini-game. Construction spawns it under a parent transform or at a
 * world pose, Enter builds the models and starts the first round, and the controller's final
 * OnGameEnd is relayed as OnMiniGameEnd before Exit.
 */
using Cyrivan.NminiGamesNs;
using System;
using UnityEngine;
using Cyrivan.ActorNs;
using Cyrivan;

public class SwingGame :  IMiniGame
{
    private Transform parent;
    private Vector3 pos;
    private Vector3 rot;
    const string prefabPath = "SwingGame";

    public SwingForceCtr ctr;   
    public Actor player;
    public Actor npc;

    /// <summary>
    /// In the parented form, pos and rot stay unset and the parent supplies the placement.
    /// </summary>
    public SwingGame(Transform parent)
    {
        this.parent = parent;
        InitGame();
    }

    public SwingGame(Vector3 pos,Vector3 rot)
    {
        this.pos = pos;
        this.rot = rot;
        InitGame();
    }

    public event Action OnMiniGameEnd;

    void InitGame()
    {
        GameObject parentGameObj = null;
        if (parent != null)
        {
            parentGameObj = parent.gameObject;
        }
        GameObject temp = GameUtils.AddChild(parentGameObj, prefabPath);
        ctr = temp.GetComponent<SwingForceCtr>();
        if (parent == null)
        {
            ctr.transform.position = pos;
            ctr.transform.eulerAngles = rot;
        }
        else
        {
            GameUtils.AddToChild(parent, ctr.transform, temp != null, true);
        }
    }

    void IMiniGame.Enter()
    {
        // InitModel comes first because StartGame plays animations on the animators it assigns.
        ctr.InitModel(player, npc);
        ctr.StartGame();
        ctr.OnGameEnd += OnGameEnd;
    }

    /// <summary>
    /// The score argument is not forwarded; listeners read ctr.Score instead.
    /// </summary>
    void OnGameEnd(int obj)
    {
        if (OnMiniGameEnd != null)
        {
            OnMiniGameEnd();
        }
        (this as IMiniGame).Exit();
    }

    void IMiniGame.Exit()
    {
        if (ctr != null)
        {
        }
    }

}
