// Stand-in for UnityEngine's Camera, Material, Texture, renderers, Mesh and Gizmos (Unity is not available here): they keep values, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float nearClipPlane = 0.3f;
        public float fieldOfView = 60f;
        /// <summary>
        /// In this stub these are plain fields with fixed defaults, while in Unity pixelWidth and
        /// pixelHeight are read-only and follow the screen and the camera's viewport.
        /// </summary>
        public int pixelWidth = 1280;
        public int pixelHeight = 720;

        public static Camera main
        {
            // Takes the first active Camera whatever its tag, unlike Unity, which returns the
            // first enabled camera tagged "MainCamera" and null if there is none.
            get { return EngineLoop.Active<Camera>().FirstOrDefault(); }
        }

        // Perspective through the pixel (origin bottom left); screen.z is the distance along forward.
        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            float halfHeight = (float)Math.Tan(fieldOfView * Math.PI / 360.0) * screen.z;
            float halfWidth = halfHeight * pixelWidth / pixelHeight;
            Vector3 local = new Vector3(
                (2f * screen.x / pixelWidth - 1f) * halfWidth,
                (2f * screen.y / pixelHeight - 1f) * halfHeight,
                screen.z);
            return transform.position + transform.rotation * local;
        }
    }

    public class Texture : Object
    {
        public byte[] bytes;    // stand-in only: the file's contents
    }

    public class Texture2D : Texture
    {
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset;
    }

    public class Renderer : Component
    {
        private Material materialValue;

        public Material material
        {
            get
            {
                if (materialValue == null)
                    materialValue = new Material();
                return materialValue;
            }
            set { materialValue = value; }
        }
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            if (index >= positions.Length)
                Array.Resize(ref positions, index + 1);
            positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class Mesh : Object
    {
        // The stand-in keeps no geometry.
        public void Clear()
        {
        }
    }

    public class MeshFilter : Component
    {
        private Mesh meshValue;

        public Mesh mesh
        {
            get
            {
                if (meshValue == null)
                    meshValue = new Mesh();
                return meshValue;
            }
            set { meshValue = value; }
        }
    }

    public static class Gizmos
    {
        public static List<(Vector3 from, Vector3 to)> Lines = new List<(Vector3 from, Vector3 to)>();    // stand-in only

        public static void DrawLine(Vector3 from, Vector3 to)
        {
            Lines.Add((from, to));
        }
    }
}
