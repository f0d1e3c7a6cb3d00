/*
 * Pools instances of one prefab on a stack under one parent. InitWitchPrefab must run first to
 * create the initial batch. Pop takes an instance and creates addNum more when the stack is empty;
 * Push reparents an instance onto the stack, optionally after a delay through TaskRunner.
 */
using Cyrivan;
using System.Collections;
using UnityEngine;


public class ObjPool
{
	private Stack stack = new Stack ();
	private GameObject prefab;
	private GameObject parent;
	private int addNum;
	private int num;

	public void InitWitchPrefab (GameObject _prefab, GameObject _parent, int _num, int _addNum)
	{
		prefab = _prefab;
		parent = _parent;
		addNum = _addNum;
		num = _num;
		AddPool (num);
	}

	void AddPool (int _num)
	{
		for (int i = 0; i < _num; i++) {
			GameObject obj = Cyrivan.GameUtils.AddChild (parent, prefab, false);
			Push (obj);
		}
	}

    public void Push(GameObject go, float timeDelay)
    {
        if (go == null)
            return;
        if (timeDelay <= 0.01)
        {
            Push(go);
            return;
        }

		Singleton<TaskRunner>.Self.RunDelayTask (timeDelay, false, () => {
			Push (go);
		});
    }

	public void Push (GameObject go)
	{
		// Destroys the object instead of storing it once more than num are held, so at most num +
		// 1 stay pooled.
		if (stack.Count > num) {
			Object.Destroy (go);
			return;
		}
        Cyrivan.GameUtils.AddToChild(parent, go, true, true);
		stack.Push (go);
	}

	public GameObject Pop ()
	{
		if (stack.Count == 0) {
			AddPool (addNum);
		}
        GameObject tmpGo = stack.Pop() as GameObject;
		if (tmpGo == null) {
			AddPool (addNum);
			return stack.Pop () as GameObject;
		}
		return tmpGo;
	}
}
