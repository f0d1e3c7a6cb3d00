/*
 * Helpers for building and clearing scene objects, plus small angle and color math. Each creator
 * makes an object (empty, cloned from a prefab, or a primitive), names it, and parents it keeping
 * its local values. It then zeroes the local position and copies the parent's layer when there is
 * a parent.
 */
using UnityEngine;

namespace TorroLin
{
    public static class Utils
    {
        public static GameObject CreateGameObject(GameObject res, string name, Transform parent)
        {
            if (res == null)
            {
                GameObject gameObject = new GameObject(name);
                // With false the local values are kept, so the child sits relative to the parent;
                // a null parent leaves it at the scene root.
                gameObject.transform.SetParent(parent, false);
                gameObject.transform.localPosition = Vector3.zero;
                if (parent != null)
                {
                    gameObject.layer = parent.gameObject.layer;
                }
                return gameObject;
            }
            else
            {
                // Instantiate names the copy with a "(Clone)" suffix, which the next line
                // replaces.
                GameObject gameObject = GameObject.Instantiate(res);
                gameObject.name = name;
                gameObject.transform.SetParent(parent, false);
                gameObject.transform.localPosition = Vector3.zero;
                if (parent != null)
                {
                    gameObject.layer = parent.gameObject.layer;
                }
                return gameObject;
            }
        }

        public static T CreateGameObject<T>(GameObject res, string name, Transform parent) where T : Component
        {
            if (res == null)
            {
                GameObject gameObject = new GameObject(name);
                gameObject.transform.SetParent(parent, false);
                gameObject.transform.localPosition = Vector3.zero;
                if (parent != null)
                {
                    gameObject.layer = parent.gameObject.layer;
                }
                // An empty object gets a fresh T added.
                T t = gameObject.AddComponent<T>();
                return t;
            }
            else
            {
                GameObject gameObject = GameObject.Instantiate(res);
                gameObject.name = name;
                gameObject.transform.SetParent(parent, false);
                gameObject.transform.localPosition = Vector3.zero;
                if (parent != null)
                {
                    gameObject.layer = parent.gameObject.layer;
                }
                // The clone must already carry T on its root; otherwise the clone is destroyed and
                // null is returned. That destruction is deferred to the end of the frame.
                T t = gameObject.GetComponent<T>();
                if (t == null)
                {
                    GameObject.Destroy(gameObject);
                }
                return t;
            }
        }

        public static GameObject CreateGameObject(PrimitiveType primitive, string name, Transform parent)
        {
            GameObject gameObject = GameObject.CreatePrimitive(primitive);
            gameObject.name = name;
            gameObject.transform.SetParent(parent, false);
            gameObject.transform.localPosition = Vector3.zero;
            if (parent != null)
            {
                gameObject.layer = parent.gameObject.layer;
            }
            // Built-in primitives come with a collider, and removing it leaves a purely visual
            // mesh.
            if (gameObject.GetComponent<Collider>() != null)
            {
                GameObject.Destroy(gameObject.GetComponent<Collider>());
            }
            return gameObject;
        }

        public static void DestroyChild(GameObject gameObject)
        {
            // Indexing stays valid because Destroy is deferred to the end of the frame, so
            // childCount does not shrink during the loop.
            for (int i = 0; i < gameObject.transform.childCount; ++i)
            {
                GameObject.Destroy(gameObject.transform.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// Shifts by whole turns into -180 to 180 and keeps 180 itself. For example, 540 becomes
        /// 180 and -190 becomes 170.
        /// </summary>
        public static float NormalizeDegree(float deg)
        {
            while (deg > 180)
            {
                deg = deg - 360;
            }
            while (deg < -180)
            {
                deg = deg + 360;
            }
            return deg;
        }

        /// <summary>
        /// Color.Lerp clamps t, so saturate 0 gives opaque gray, 1 or more returns c, and 0.5 lands
        /// halfway; alpha also moves from 1 toward c's alpha.
        /// </summary>
        public static Color ColorSaturate(Color c, float saturate)
        {
            float gray = c.grayscale;
            Color gc = new Color(gray, gray, gray, 1f);
            return Color.Lerp(gc, c, saturate);
        }

    }
}
