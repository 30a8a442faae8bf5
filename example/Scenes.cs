// The scenes, built in code as Unity would load them: objects, components, wired fields,
// prefabs under an inactive root, animator clips. All behaviour stays in src/.
using System;
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        public static readonly string[] Names = { "racket", "recket", "recketnew", "stroke", "trails", "baseball", "inventory", "effects" };

        public static void Build(string scene, Host host)
        {
            switch (scene)
            {
                case "racket": case "recket": case "recketnew": BuildRacket(scene, host); break;
                case "stroke": BuildStroke(host); break;
                case "trails": BuildTrails(host); break;
                case "baseball": BuildBaseball(host); break;
                case "inventory": BuildInventory(host); break;
                case "effects": BuildEffects(host); break;
                default: throw new ArgumentException("no scene " + scene);
            }
        }

        /// <summary>A new object under the parent (none: at the root), at that local position.</summary>
        static GameObject Make(string name, GameObject parent = null, Vector3 localPosition = default(Vector3))
        {
            GameObject obj = new GameObject(name);
            if (parent != null)
            {
                obj.transform.SetParent(parent.transform, false);
            }
            obj.transform.localPosition = localPosition;
            return obj;
        }

        /// <summary>An inactive root: a scene being wired, or the holder of prefabs.</summary>
        static GameObject Root(string name)
        {
            GameObject obj = new GameObject(name);
            obj.SetActive(false);
            return obj;
        }
    }
}
