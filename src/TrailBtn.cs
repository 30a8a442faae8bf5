/*
 * Shows a trail texture and broadcasts it as SetTrailTexture on click.
 */
using UnityEngine;

public class TrailBtn : MonoBehaviour
{
    public UITexture Icon;
    void Init(Texture _t)
    {
        Icon.mainTexture = _t;
    }
    void OnClick()
    {
        Messenger.Broadcast<Texture>("SetTrailTexture", Icon.mainTexture);
    }
}
