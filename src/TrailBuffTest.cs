/*
 * Logs the name of every object its particle system collides with.
 */
using UnityEngine;

public class TrailBuffTest : MonoBehaviour
{
	
    void OnParticleCollision(GameObject other)
    {
        Debug.Log(other.name);
    }
}
