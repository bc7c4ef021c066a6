// Stand-in for Destructible2D, an editor asset that no registry serves: a small working replacement. The
// destructible's art is a solid disc `pixels` wide; an explosion clears the pixels under its stamp, and
// Damage counts the pixels cleared. The polygon collider is a plain circle collider.
using UnityEngine;

namespace Destructible2D
{
    public class D2dDestructible : Behaviour
    {
        bool[,] cleared;

        public float Damage;

        public int pixels = 128;

        public float pixelsPerUnit = 50f;

        internal void Stamp(Vector3 center, Vector2 size)
        {
            if (cleared == null)
            {
                cleared = new bool[pixels, pixels];
            }
            float half = pixels / 2f, scale = transform.localScale.x / pixelsPerUnit, angle = transform.eulerAngles.z * Mathf.Deg2Rad;
            float cos = (float)System.Math.Cos(angle) * scale, sin = (float)System.Math.Sin(angle) * scale;
            Vector3 offset = transform.position - center;
            for (int i = 0; i < pixels; i++)
            {
                for (int j = 0; j < pixels; j++)
                {
                    float x = i + 0.5f - half, y = j + 0.5f - half;
                    if (cleared[i, j] || x * x + y * y > half * half)
                    {
                        continue;
                    }
                    // The pixel's place in the world, against the stamp's ellipse.
                    float dx = (offset.x + x * cos - y * sin) / (size.x / 2);
                    float dy = (offset.y + x * sin + y * cos) / (size.y / 2);
                    if (dx * dx + dy * dy <= 1)
                    {
                        cleared[i, j] = true;
                        Damage++;
                    }
                }
            }
        }
    }

    // Takes hits only while enabled.
    public class D2dPolygonCollider : Collider2D
    {
    }

    public class D2dExplosion : MonoBehaviour
    {
        // The stamp's width and height in world units.
        public Vector2 StampSize;

        void Start()
        {
            foreach (D2dDestructible destructible in FindObjectsOfType<D2dDestructible>())
            {
                if (destructible.enabled)
                {
                    destructible.Stamp(transform.position, StampSize);
                }
            }
        }
    }
}
