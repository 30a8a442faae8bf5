// Stand-in for UnityEngine's AudioSource (Unity is not available here): keeps its pitch, plays nothing.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public float pitch = 1f;
    }
}
