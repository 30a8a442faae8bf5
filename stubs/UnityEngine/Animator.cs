// Stand-in for UnityEngine's Animator and legacy Animation (Unity is not available here): clips the host describes, played by time.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // Stand-in only: the host describes each clip (an Animator state of the same name).
    public class AnimatorClip
    {
        public string name;
        public float length = 1f;
        public List<AnimatorClipEvent> events = new List<AnimatorClipEvent>();
        public string curveChild;    // path for transform.Find
        public Vector3[] curve;      // local positions at evenly spaced normalized times 0..1
        public string loopBool;      // the clip loops while this bool parameter is set
    }

    // Stand-in only: an animation event (normalized time in the clip, method sent to the object).
    public class AnimatorClipEvent
    {
        public float time;
        public string functionName;

        public AnimatorClipEvent(float time, string functionName)
        {
            this.time = time;
            this.functionName = functionName;
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string stateName;

        internal AnimatorStateInfo(string stateName, float normalizedTime, float length)
        {
            this.stateName = stateName;
            this.normalizedTime = normalizedTime;
            this.length = length;
        }

        public float normalizedTime { get; }
        public float length { get; }

        public bool IsName(string name)
        {
            return stateName != null && stateName == name;
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        public List<AnimatorClip> clips = new List<AnimatorClip>();

        private AnimatorClip current;   // null when idle
        private float time;             // normalized, keeps counting across loops
        private List<string> setBools = new List<string>();

        public void Play(string stateName)
        {
            Play(stateName, -1, float.NegativeInfinity);
        }

        // A jump sets the time and poses the child at once; events on the way are not fired.
        public void Play(string stateName, int layer, float normalizedTime)
        {
            AnimatorClip clip = clips.Find(c => c.name == stateName);
            if (clip == null)
            {
                Debug.LogWarning("Animator.GotoState: State could not be found: " + stateName);
                return;
            }
            if (float.IsNegativeInfinity(normalizedTime))
            {
                // No time given: the current state goes on, another one starts at 0.
                if (clip == current)
                    return;
                normalizedTime = 0f;
            }
            current = clip;
            time = normalizedTime;
            ApplyCurve();
        }

        public void SetBool(string name, bool value)
        {
            setBools.Remove(name);
            if (value)
                setBools.Add(name);
        }

        public bool GetBool(string name)
        {
            return setBools.Contains(name);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (current == null)
                return new AnimatorStateInfo(null, 0f, 0f);
            return new AnimatorStateInfo(current.name, time, current.length);
        }

        // Called by EngineLoop.RunFrame once per frame.
        internal static void UpdateAll(float deltaTime)
        {
            foreach (Animator animator in EngineLoop.Active<Animator>().ToList())
            {
                if (animator.current != null)
                    animator.Advance(deltaTime);
            }
        }

        private const float Epsilon = 1e-5f;    // so that 50 frames of 0.02 s reach the end of a 1 s clip

        private void Advance(float deltaTime)
        {
            AnimatorClip clip = current;
            float from = time;
            float to = from + deltaTime * speed / clip.length;
            // End of the loop the clip is in (a time of exactly 1 is the end of the first loop).
            float loopEnd = Math.Max(1f, (float)Math.Ceiling(from));
            bool ends = to >= loopEnd - Epsilon && !(clip.loopBool != null && GetBool(clip.loopBool));
            if (ends)
                to = loopEnd;
            time = to;
            ApplyCurve();

            // Events whose time lies in (from, to], once in each loop passed.
            List<KeyValuePair<float, string>> due = new List<KeyValuePair<float, string>>();
            for (int loop = (int)Math.Floor(from); loop <= (int)Math.Floor(to + Epsilon); loop++)
            {
                foreach (AnimatorClipEvent e in clip.events)
                {
                    float at = loop + e.time;
                    if (at > from + Epsilon && at <= to + Epsilon)
                        due.Add(new KeyValuePair<float, string>(at, e.functionName));
                }
            }
            foreach (KeyValuePair<float, string> e in due.OrderBy(d => d.Key))
            {
                gameObject.SendMessage(e.Value, SendMessageOptions.DontRequireReceiver);
                if (current != clip || time != to)
                    return;    // a receiver jumped elsewhere
            }
            if (ends)
                current = null;
        }

        private void ApplyCurve()
        {
            AnimatorClip clip = current;
            if (clip.curve == null || clip.curve.Length == 0)
                return;
            Transform child = transform.Find(clip.curveChild);
            if (child == null)
                return;
            float t = time % 1f;
            if (t == 0f && time > 0f)
                t = 1f;    // the end of a loop shows the last pose
            int last = clip.curve.Length - 1;
            float x = t * last;
            int i = Math.Min((int)x, Math.Max(last - 1, 0));
            child.localPosition = last == 0 ? clip.curve[0] : Vector3.Lerp(clip.curve[i], clip.curve[i + 1], x - i);
        }
    }

    // Legacy Animation: plays one clip of clipLength seconds (set by the host).
    public class Animation : Behaviour
    {
        public float clipLength;
        private float startTime = float.NegativeInfinity;

        public bool isPlaying
        {
            get { return Time.time < startTime + clipLength; }
        }

        public void Play()
        {
            startTime = Time.time;
        }
    }
}
