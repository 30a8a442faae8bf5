// Stand-in for UnityEngine's MonoBehaviour, Coroutine and yield instructions (Unity is not available here).
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Calls the method of that name (any access) once Time.time has advanced by time.
        public void Invoke(string methodName, float time)
        {
            EngineLoop.AddInvoke(this, methodName, time);
        }

        // Runs to the first yield at once.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineLoop.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            return EngineLoop.StartCoroutine(this, methodName, value);
        }

        // Stops the coroutines this behaviour started by that name.
        public void StopCoroutine(string methodName)
        {
            EngineLoop.StopCoroutines(this, methodName);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal object waitFor;    // what the routine last yielded
        internal int waitFrame;     // Time.frameCount when it yielded
        internal int waitPhase;     // EngineLoop phase when it yielded
        internal double due;        // for WaitForSeconds: the time to resume at
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    // Checked once a frame with the coroutines; resumes when keepWaiting is false.
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }
}
