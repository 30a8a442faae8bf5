// Stand-in for NGUI's TweenPosition (NGUI is not available here): moves localPosition from `from` to `to`
// linearly over `duration` seconds, then switches itself off.
using UnityEngine;

public class TweenPosition : MonoBehaviour
{
    public Vector3 from;
    public Vector3 to;
    public float duration = 1f;

    float factor;

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition tp = go.GetComponent<TweenPosition>();
        if (tp == null) tp = go.AddComponent<TweenPosition>();
        tp.from = go.transform.localPosition;
        tp.to = pos;
        tp.duration = duration;
        tp.factor = 0f;
        tp.enabled = true;
        if (duration <= 0f)
        {
            go.transform.localPosition = pos;
            tp.enabled = false;
        }
        return tp;
    }

    void Update()
    {
        factor = duration > 0f ? Mathf.Clamp01(factor + Time.deltaTime / duration) : 1f;
        transform.localPosition = Vector3.Lerp(from, to, factor);
        if (factor >= 1f) enabled = false;
    }
}
