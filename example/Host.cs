// The host's commands: frames, send, set, broadcast, key, mouse and show (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// Turns text commands into calls on the loaded scene. Words are grouped by verb, and each
    /// group runs through Execute. Arguments are converted by Convert and reach scripts through
    /// reflection or the Messenger.
    /// </summary>
    public class Host
    {
        /// <summary>
        /// Any word equal to one of these starts a new command. Because Split drops the quotes, a
        /// quoted argument that reads exactly "show" still starts a command.
        /// </summary>
        static readonly string[] Verbs = { "frames", "send", "set", "broadcast", "key", "mouse", "show" };
        /// <summary>
        /// Paired with DeclaredOnly in FindMethod so each class up the chain yields its non-public
        /// methods. Show uses it to read Animator's non-public setBools field.
        /// </summary>
        const BindingFlags AnyMember = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>Comes alive at the first <c>frames</c> (the racket views open after the app's data).</summary>
        public GameObject Pending;

        /// <summary>Builds the scene anew, as Unity loads it, with Application.dataPath at src/.</summary>
        public static Host Load(string scene)
        {
            // Static state is cleared before the new host and scene exist: the engine loop, every
            // Messenger listener and the dragged inventory item. This keeps a scene loaded after
            // another in the same process from seeing the earlier one's objects or handlers.
            EngineLoop.Reset();
            Messenger.Cleanup();
            UIItemSlot.draggedItem = null;
            // Set before Scenes.Build, so code that runs while the scene is built already sees the
            // src folder.
            Application.dataPath = SourceFolder();
            Host host = new Host();
            Scenes.Build(scene, host);
            return host;
        }

        /// <summary>
        /// Walks up from the program's base directory and returns the src folder of the first
        /// ancestor that holds src/Assembly-CSharp.csproj. If no ancestor has it, falls back to src
        /// under the current directory, made absolute.
        /// </summary>
        static string SourceFolder()
        {
            for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                if (File.Exists(Path.Combine(dir.FullName, "src", "Assembly-CSharp.csproj")))
                {
                    return Path.Combine(dir.FullName, "src");
                }
            }
            return Path.GetFullPath("src");
        }

        /// <summary>Runs one line of commands; each command starts with its verb.</summary>
        public void Run(string line)
        {
            Run(Split(line));
        }

        /// <summary>Runs commands given as words, each word whole (as on the command line).</summary>
        public void Run(List<string> words)
        {
            // Word 0 always opens the first group, since i starts at 1. Example: [frames, 2, send,
            // Ball, Hit] runs [frames, 2] when i reaches "send" (i=2), then [send, Ball, Hit] when
            // i equals Count (5). A first word that is not a verb makes Execute throw. An empty
            // list runs nothing.
            int start = 0;
            for (int i = 1; i <= words.Count; i++)
            {
                if (i == words.Count || Verbs.Contains(words[i]))
                {
                    if (start < i)
                    {
                        Execute(words.GetRange(start, i - start));
                    }
                    start = i;
                }
            }
        }

        /// <summary>
        /// Quotes toggle quoted mode and are dropped, and whitespace inside them stays in the word.
        /// Example: send Label SetText "a b" gives [send, Label, SetText, a b]. An empty pair ""
        /// still yields an empty word, because the quote creates the builder. An unclosed quote
        /// keeps the rest of the line in one word.
        /// </summary>
        static List<string> Split(string line)
        {
            List<string> words = new List<string>();
            StringBuilder word = null;
            bool quoted = false;
            foreach (char c in line)
            {
                if (c == '"')
                {
                    quoted = !quoted;
                    word = word ?? new StringBuilder();
                }
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (word != null) words.Add(word.ToString());
                    word = null;
                }
                else
                {
                    (word = word ?? new StringBuilder()).Append(c);
                }
            }
            if (word != null) words.Add(word.ToString());
            return words;
        }

        /// <summary>
        /// w[0] is always a verb, because Run only splits at verbs. Too few arguments fail with
        /// ArgumentOutOfRangeException from the indexing. For key and mouse, any state word other
        /// than "down" means up.
        /// </summary>
        void Execute(List<string> w)
        {
            switch (w[0])
            {
                case "frames":
                    Frames(int.Parse(w[1]));
                    break;
                case "send":
                    Send(w[1], w[2], w.Skip(3).ToArray());
                    break;
                case "set":
                    Set(w[1], w[2], w[3]);
                    break;
                case "broadcast":
                    Broadcast(w[1], w.Skip(2).ToArray());
                    break;
                case "key":
                    // The key name is matched without regard to case, so "space" and "Space" give
                    // the same KeyCode.
                    Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true), w[2] == "down");
                    break;
                case "mouse":
                    Input.SetMouse(new Vector3(Number(w[1]), Number(w[2]), 0), w[3] == "down");
                    break;
                case "show":
                    Console.WriteLine(Show(w[1]));
                    break;
                default:
                    throw new ArgumentException("unknown command: " + w[0]);
            }
        }

        /// <summary>
        /// Pending is switched on before any frame and only once, even when count is 0. Later calls
        /// just run frames.
        /// </summary>
        public void Frames(int count)
        {
            if (Pending != null)
            {
                Pending.SetActive(true);
                Pending = null;
            }
            // Stops early when the loop reports Ended, so fewer than count frames may run.
            for (int i = 0; i < count && !EngineLoop.Ended; i++)
            {
                EngineLoop.RunFrame();
            }
        }

        /// <summary>Finds an object by name, inactive ones included, as a reference in the scene would.</summary>
        /// <remarks>NAME#N is the N-th object of that name (copies share their prefab's name).</remarks>
        public static GameObject Find(string name)
        {
            // Example: "Ball#2" gives hash=4, skip=1 and name "Ball". Because the test is hash >
            // 0, a name that starts with '#' is left whole. A suffix that is not a number throws
            // FormatException.
            int hash = name.LastIndexOf('#');
            int skip = hash > 0 ? int.Parse(name.Substring(hash + 1)) - 1 : 0;
            name = hash > 0 ? name.Substring(0, hash) : name;
            GameObject found = GameObject.Find(name);
            // The direct lookup is used only for the first copy. When it finds nothing or a later
            // copy is asked for, AllObjects (inactive included) is scanned in its own order.
            if (found != null && skip == 0) return found;
            foreach (GameObject obj in EngineLoop.AllObjects())
            {
                // skip-- counts down only on name matches. The N-th match in AllObjects order is
                // the one returned.
                if (obj != null && obj.name == name && skip-- == 0) return obj;
            }
            throw new ArgumentException("no object named " + name);
        }

        /// <summary>Calls the method on every component of the object that has it, any access, as a message does.</summary>
        public void Send(string objectName, string method, params string[] args)
        {
            // Every component that has the method is called, so two scripts with the same method
            // both run.
            bool called = false;
            foreach (Component component in Find(objectName).GetComponents<Component>())
            {
                MethodInfo m = FindMethod(component.GetType(), method, args.Length);
                if (m == null) continue;
                ParameterInfo[] ps = m.GetParameters();
                object[] values = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++)
                {
                    // Arguments the caller left out take the parameter's default. FindMethod only
                    // returns methods whose trailing parameters all have defaults. A conversion
                    // failure is not caught here, so it ends the command.
                    values[i] = i < args.Length ? Convert(args[i], ps[i].ParameterType) : ps[i].DefaultValue;
                }
                try
                {
                    m.Invoke(component, values);
                }
                catch (TargetInvocationException e)
                {
                    // As Unity does: a script's exception is logged and the scene goes on.
                    Debug.LogError(e.InnerException.ToString());
                }
                // A component whose method threw still counts as called, so no "has no method"
                // error follows.
                called = true;
            }
            if (!called) throw new ArgumentException(objectName + " has no method " + method);
        }

        /// <summary>
        /// Searches from the component's own class toward its bases, one class at a time, so a
        /// private method of a base class is found. It returns the first method with that name that
        /// takes at least argCount parameters and has defaults for the rest. Example: Hit(float s,
        /// int n = 1) matches 1 or 2 arguments but not 3.
        /// </summary>
        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(AnyMember | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length >= argCount && ps.Skip(argCount).All(p => p.HasDefaultValue)) return m;
                }
            }
            return null;
        }

        /// <summary>Sets a public field or property of one of the object's components, as a drag or typing does.</summary>
        public void Set(string objectName, string member, string value)
        {
            // Components are tried in order, and the first one that has the member is set; later
            // ones are left unchanged. On each component a writable public property is tried
            // before a public field. A read-only property falls through to a field of the same
            // name.
            foreach (Component component in Find(objectName).GetComponents<Component>())
            {
                Type type = component.GetType();
                PropertyInfo property = type.GetProperty(member);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(component, Convert(value, property.PropertyType));
                    return;
                }
                FieldInfo field = type.GetField(member);
                if (field != null)
                {
                    field.SetValue(component, Convert(value, field.FieldType));
                    return;
                }
            }
            throw new ArgumentException(objectName + " has no member " + member);
        }

        public void Broadcast(string eventName, params string[] args)
        {
            // The parameter types come from the listeners registered at this moment. With no
            // listener there are zero types, the arguments are ignored, and BroadcastDynamic
            // returns without calling anything. Passing fewer args than types throws outside the
            // try. Extra args are ignored.
            Type[] types = Messenger.ParameterTypes(eventName) ?? new Type[0];
            object[] values = new object[types.Length];
            for (int i = 0; i < types.Length; i++)
            {
                values[i] = Convert(args[i], types[i]);
            }
            try
            {
                // A listener's exception is logged, as Send does, and the command goes on.
                Messenger.BroadcastDynamic(eventName, values);
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }

        /// <summary>Turns typed text into a value of the parameter's type.</summary>
        public static object Convert(string text, Type type)
        {
            // "@path" replaces the text with that file's contents, whatever the target type.
            if (text.StartsWith("@"))
            {
                text = File.ReadAllText(text.Substring(1));
            }
            if (type == typeof(string) || type == typeof(object)) return text;
            if (type == typeof(bool)) return bool.Parse(text);
            if (type == typeof(int)) return int.Parse(text, CultureInfo.InvariantCulture);
            if (type == typeof(float)) return Number(text);
            if (type.IsEnum) return Enum.Parse(type, text, true);
            // Example: "1,2" as Vector3 gives (1, 2, 0), and a third number sets z. Vector2 needs
            // two numbers, or the n[1] index throws.
            if (type == typeof(Vector2) || type == typeof(Vector3))
            {
                float[] n = text.Split(',').Select(Number).ToArray();
                return type == typeof(Vector2) ? (object)new Vector2(n[0], n[1]) : new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
            }
            // Any type not handled above is read as an object name, so an unknown name throws here
            // even when the type itself is not supported.
            GameObject obj = Find(text);
            if (type == typeof(GameObject)) return obj;
            // A Material argument is the named object's Renderer material.
            if (type == typeof(Material)) return obj.GetComponent<Renderer>().material;
            // GetComponent can give null when the object lacks that component, and the null is
            // passed on.
            if (typeof(Component).IsAssignableFrom(type)) return obj.GetComponent(type);
            throw new ArgumentException("cannot turn " + text + " into " + type.Name);
        }

        /// <summary>
        /// Invariant culture, so "0.5" parses the same under any machine locale.
        /// </summary>
        static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>World pose, whether active, and the public values of the object's components.</summary>
        public static string Show(string objectName)
        {
            GameObject obj = Find(objectName);
            StringBuilder text = new StringBuilder();
            text.Append(obj.name).Append(": position ").Append(Format(obj.transform.position))
                .Append(" euler ").Append(Format(obj.transform.eulerAngles))
                .Append(obj.activeInHierarchy ? " active" : " inactive");
            foreach (Component component in obj.GetComponents<Component>())
            {
                // Transform is skipped because the world pose is already printed on the first
                // line.
                if (component is Transform) continue;
                text.Append("\n  ").Append(component.GetType().Name);
                if (component is LineRenderer line)
                {
                    // Only the first two line points are printed, as from and to.
                    text.Append(" from=").Append(Format(line.GetPosition(0))).Append(" to=").Append(Format(line.GetPosition(1)));
                }
                if (component is Animator animator)
                {
                    // Reads the Animator's non-public setBools list by reflection, because it has
                    // no public accessor here.
                    text.Append(" bools=[").Append(string.Join(", ", (List<string>)typeof(Animator).GetField("setBools", AnyMember).GetValue(animator))).Append(']');
                }
                Type type = component.GetType();
                // Public fields and public properties without index parameters, static ones
                // included, since GetFields and GetProperties default to public instance and
                // static members.
                foreach (MemberInfo member in type.GetFields().Cast<MemberInfo>().Concat(type.GetProperties().Where(p => p.GetIndexParameters().Length == 0)))
                {
                    Type owner = member.DeclaringType;
                    // Members declared on the Unity base classes themselves are left out. The
                    // script's own members and those of its other base classes are still listed.
                    if (owner == typeof(Object) || owner == typeof(Component) || owner == typeof(Behaviour) || owner == typeof(MonoBehaviour)) continue;
                    object value;
                    try
                    {
                        value = member is FieldInfo f ? f.GetValue(component) : ((PropertyInfo)member).GetValue(component);
                    }
                    catch (TargetInvocationException)
                    {
                        // A getter that throws is skipped instead of ending the listing.
                        continue;
                    }
                    string shown = Format(value);
                    // Values that Format cannot render come back null and are left out entirely,
                    // name included.
                    if (shown != null) text.Append(' ').Append(member.Name).Append('=').Append(shown);
                }
            }
            return text.ToString();
        }

        /// <summary>
        /// Returns null both for null and for unhandled types, which Show reads as "don't print".
        /// </summary>
        static string Format(object value)
        {
            switch (value)
            {
                case null: return null;
                case string s: return "\"" + s + "\"";
                // Rounds to three places, and adding 0f turns -0 into 0. Example: -0.0001f rounds
                // to -0, becomes 0, and prints "0"; 1.25 prints "1.25" and 2 prints "2".
                case float f: return ((float)Math.Round(f, 3) + 0f).ToString("0.###", CultureInfo.InvariantCulture);
                case Vector3 v: return "(" + Format(v.x) + ", " + Format(v.y) + ", " + Format(v.z) + ")";
                case Vector2 v: return "(" + Format(v.x) + ", " + Format(v.y) + ")";
                case Color c: return "rgba(" + Format(c.r) + ", " + Format(c.g) + ", " + Format(c.b) + ", " + Format(c.a) + ")";
                // Material is tested before the general Object case, since a Material is also an
                // Object and would otherwise print only its name.
                case Material m: return "material(" + (m.mainTexture != null ? m.mainTexture.name : "no texture") + ", " + Format(m.color) + ", offset " + Format(m.mainTextureOffset) + ")";
                case IDictionary<int, Color> entries: return "{" + string.Join(", ", entries.Select(e => e.Key + ": " + Format(e.Value))) + "}";
                case List<Vector3> points: return points.Count + " points" + (points.Count > 0 ? ", last " + Format(points[points.Count - 1]) : "");
                // The Unity-style null test here also catches destroyed objects, which then print
                // nothing.
                case Object o: return o == null ? null : o.name;
                case bool _:
                case int _:
                case Enum _:
                    return System.Convert.ToString(value, CultureInfo.InvariantCulture);
                default: return null;
            }
        }
    }
}
