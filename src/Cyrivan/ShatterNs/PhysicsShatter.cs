/*
 * Breaks an object apart. On enable it collects every Rigidbody under it and holds them kinematic;
 * if playOnEnable is set, it releases them with an explosion force centred on the object and
 * destroys the object after destroyTime seconds. An editor context action prepares child meshes
 * with convex MeshColliders and Rigidbodies.
 */
using UnityEngine;

// 破换的主要脚本
namespace Cyrivan.ShatterNs
{
    public class PhysicsShatter : MonoBehaviour
    {
        public float explosionForce = 10f;
        public float explosionRadius = 10f;
        public float destroyTime = 5f;
        public bool playOnEnable = true;

        Rigidbody[] mRigidbodyArr;

        void OnEnable()
        {
            // The search also includes a Rigidbody on this object itself. Do needs this array, so
            // it must run after OnEnable.
            mRigidbodyArr = GetComponentsInChildren<Rigidbody>();
            foreach ( var i in mRigidbodyArr ) 
            {
                i.isKinematic = true;
            }
            if ( playOnEnable )
            {
                Do();
            }
        }


        [ContextMenu("Editor Init")]
        [ExposeMethod]
        void EditorInit()
        {
            var meshRendererArr = GetComponentsInChildren<MeshRenderer>();
            foreach (var i in meshRendererArr)
            {
                // only allow child (not allow self)
                if (i.gameObject == gameObject)
                {
                    return;
                }

                // add component
                if (i.gameObject.GetComponent<MeshCollider>() != null)
                {
                    continue;
                }

                // Unity requires a MeshCollider on a non-kinematic Rigidbody to be convex. Each
                // renderer here is expected to have a MeshFilter.
                var col = i.gameObject.AddComponent<MeshCollider>();
                col.sharedMesh = i.GetComponent<MeshFilter>().sharedMesh;
                col.convex = true;
            }

            var collider = GetComponentsInChildren<Collider>();
            foreach (var i in collider)
            {
                if (i.gameObject == gameObject)
                {
                    return;
                }

                if (i.gameObject.GetComponent<Rigidbody>() != null)
                {
                    continue;
                }

                i.gameObject.AddComponent<Rigidbody>();
            }
        }

        [ContextMenu("Manual Execute")]
        [ExposeMethod]
        public void Do()
        {
            foreach (var i in mRigidbodyArr)
            {
                i.isKinematic = false;
                i.AddExplosionForce(explosionForce, transform.position, explosionRadius, 10000.0f );
            }
            // All pieces are destroyed together with this object once destroyTime seconds have
            // passed.
            Destroy(gameObject, destroyTime);
        }
    }
}
