// Stand-in for GoKit's Go: starts property tweens and advances them each Update from a GameObject
// it makes on first use.
using System.Collections.Generic;
using UnityEngine;

public class Go : MonoBehaviour
{
    private static Go instance;
    private readonly List<GoTween> tweens = new List<GoTween>();

    public static GoTween to(object target, float duration, GoTweenConfig config)
    {
        if (instance == null)
            instance = new GameObject("GoKit").AddComponent<Go>();
        var tween = new GoTween(target, duration, config);
        instance.tweens.Add(tween);
        return tween;
    }

    void Update()
    {
        // A completion handler may start new tweens; they begin next frame.
        foreach (var tween in tweens.ToArray())
        {
            if (tween.Update(Time.deltaTime))
                tweens.Remove(tween);
        }
    }
}
