// Stand-in for Unity's cameras, renderers and physics (not Unity's code): orthographic cameras
// looking along +z, screen mapping, and rays tested against box colliders.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); }
        }

        public static Camera[] allCameras
        {
            get { return Engine.Live<Camera>().Where(c => c.isActiveAndEnabled).ToArray(); }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>
        /// Every camera is treated as orthographic and unrotated, unlike Unity, which uses the
        /// camera's projection and rotation.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 screen)
        {
            Vector3 p = transform.position;
            float x = p.x + (screen.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect;
            float y = p.y + (screen.y / Screen.height - 0.5f) * 2f * orthographicSize;
            return new Ray(new Vector3(x, y, p.z), Vector3.forward);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 p = transform.position;
            float x = ((world.x - p.x) / (2f * orthographicSize * aspect) + 0.5f) * Screen.width;
            float y = ((world.y - p.y) / (2f * orthographicSize) + 0.5f) * Screen.height;
            return new Vector3(x, y, world.z - p.z);
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public class Collider : Behaviour { }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class Collision { }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = RaycastAll(ray).OrderBy(h => h.distance).FirstOrDefault();
            return hit.collider != null;
        }

        /// <summary>Rays go along +z (the cameras' view); a box is hit when the ray's x, y fall inside it.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (BoxCollider box in Engine.Live<BoxCollider>())
            {
                if (!box.isActiveAndEnabled) continue;
                // Box scale and rotation are ignored, and a ray starting inside a box hits it at
                // distance 0, unlike Unity, which applies both and skips colliders containing the
                // origin.
                Vector3 c = box.transform.position + box.center, half = box.size / 2f;
                if (Mathf.Abs(ray.origin.x - c.x) > half.x || Mathf.Abs(ray.origin.y - c.y) > half.y) continue;
                float distance = Mathf.Max(0, c.z - half.z - ray.origin.z);
                if (c.z + half.z < ray.origin.z || distance > maxDistance) continue;
                hits.Add(new RaycastHit { collider = box, distance = distance });
            }
            return hits.ToArray();
        }
    }

    public class Renderer : Behaviour
    {
        public int sortingOrder;
        public Material sharedMaterial;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
    }

    public class MeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }
}
