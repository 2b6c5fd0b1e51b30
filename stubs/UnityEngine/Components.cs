// A stand-in for the Unity engine, not the engine: lines, 2D colliders and ray casts, camera, input,
// sound placeholders, UI and scene loading. Nothing is drawn and nothing is heard.
namespace UnityEngine
{
    public class LineRenderer : Component
    {
        Vector3[] positions = new Vector3[2];
        public float startWidth, endWidth;

        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, value);
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class Collider2D : Component { }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        /// <summary>The nearest collider edge on a live, active object that the ray crosses within distance.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            var hit = new RaycastHit2D();
            Vector2 d = direction * (1 / Vector2.Distance(direction, new Vector2(0, 0)));
            float nearest = distance;
            foreach (GameObject g in Engine.objects.Where(g => g.activeInHierarchy))
                foreach (EdgeCollider2D e in g.components.OfType<EdgeCollider2D>())
                    for (int i = 0; i + 1 < e.points.Length; i++)
                    {
                        Vector2 a = g.transform.TransformPoint(e.points[i]);
                        Vector2 ab = (Vector2)g.transform.TransformPoint(e.points[i + 1]) - a, ao = a - origin;
                        float across = d.x * ab.y - d.y * ab.x;
                        if (across == 0) continue;
                        float t = (ao.x * ab.y - ao.y * ab.x) / across, s = (ao.x * d.y - ao.y * d.x) / across;
                        if (t >= 0 && t <= nearest && s >= 0 && s <= 1)
                        {
                            nearest = t;
                            hit.collider = e;
                        }
                    }
            return hit;
        }
    }

    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;

        public static Camera main => (Camera)Object.FindObjectOfType(typeof(Camera));

        /// <summary>Orthographic: the screen spans 2 * orthographicSize world units in height.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + new Vector3(
            (p.x / Screen.width - 0.5f) * 2 * orthographicSize * Screen.width / Screen.height,
            (p.y / Screen.height - 0.5f) * 2 * orthographicSize, p.z);
    }

    /// <summary>The start says which buttons are held in each frame and where the pointer is.</summary>
    public static class Input
    {
        public static readonly HashSet<string> held = new();
        internal static HashSet<string> before = new();
        public static Vector3 mousePosition;

        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => held.Contains(buttonName) && !before.Contains(buttonName);
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}

namespace UnityEngine.UI
{
    /// <summary>The console is the screen: a new text is printed with its object's name.</summary>
    public class Text : Component
    {
        string shown;

        public string text
        {
            get => shown;
            set
            {
                shown = value;
                Console.WriteLine(gameObject.name + ": " + value);
            }
        }
    }

    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Button : Component { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The start registers a builder for each scene; no scene files exist.</summary>
        public static readonly Dictionary<int, Action> builders = new();

        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.sceneToLoad = sceneBuildIndex;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Component { }
}
