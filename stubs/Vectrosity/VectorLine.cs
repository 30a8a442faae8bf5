// Stand-in for Vectrosity's VectorLine (Vectrosity is not available here): a line of points with width and
// colour, put as an object under "VectorCanvas3D" when drawn; nothing is rendered.
using UnityEngine;

namespace Vectrosity
{
    public enum LineType { Continuous, Discrete }

    public enum Joins { Fill, Weld, None }

    public class VectorLine
    {
        static GameObject canvas3D;

        public string name;
        public Vector3[] points3;
        public Material material;
        public float lineWidth;
        public Color color = Color.white;
        public LineType lineType;
        public Joins joins;

        // The line's object under VectorCanvas3D, made by the first Draw3D.
        public GameObject vectorObject;

        public VectorLine(string name, Vector3[] points, Material material, float width, LineType lineType, Joins joins)
        {
            this.name = name;
            points3 = points;
            this.material = material;
            lineWidth = width;
            this.lineType = lineType;
            this.joins = joins;
        }

        // Fills the line's points with segments + 1 points of a Catmull-Rom spline through the given ones.
        public void MakeSpline(Vector3[] points, int segments, bool loop = false)
        {
            if (points3 == null || points3.Length < segments + 1) points3 = new Vector3[segments + 1];
            int n = points.Length;
            if (n == 0 || segments < 1) return;
            int spans = loop ? n : n - 1;
            for (int i = 0; i <= segments; ++i)
            {
                if (spans < 1)
                {
                    points3[i] = points[0];
                    continue;
                }
                float u = (float)i / segments * spans;
                int span = System.Math.Min(Mathf.FloorToInt(u), spans - 1);
                float t = u - span;
                Vector3 p0 = points[Index(span - 1, n, loop)];
                Vector3 p1 = points[Index(span, n, loop)];
                Vector3 p2 = points[Index(span + 1, n, loop)];
                Vector3 p3 = points[Index(span + 2, n, loop)];
                float t2 = t * t;
                float t3 = t2 * t;
                points3[i] = 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
            }
        }

        static int Index(int i, int n, bool loop)
        {
            if (loop) return ((i % n) + n) % n;
            return Mathf.Clamp(i, 0, n - 1);
        }

        public void SetWidth(float width)
        {
            lineWidth = width;
        }

        public void SetColor(Color color)
        {
            this.color = color;
        }

        public void Draw3D()
        {
            if (canvas3D == null) canvas3D = new GameObject("VectorCanvas3D");
            if (vectorObject == null)
            {
                vectorObject = new GameObject(name);
                vectorObject.transform.SetParent(canvas3D.transform);
            }
        }

        public static void Destroy(ref VectorLine line)
        {
            if (line == null) return;
            if (line.vectorObject != null) Object.Destroy(line.vectorObject);
            line.vectorObject = null;
            line = null;
        }

        public static void Destroy(VectorLine[] lines)
        {
            if (lines == null) return;
            for (int i = 0; i < lines.Length; ++i) Destroy(ref lines[i]);
        }
    }
}
