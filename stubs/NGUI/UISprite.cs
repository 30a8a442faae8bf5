// Stand-in for NGUI's UISprite (NGUI is not available here): the name of the sprite shown; no atlas, nothing drawn.
using UnityEngine;

public class UISprite : MonoBehaviour
{
    public string spriteName;

    // Without an atlas the size stays; the widget is snapped to whole pixels as NGUI does.
    public void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3((float)System.Math.Round(pos.x), (float)System.Math.Round(pos.y), (float)System.Math.Round(pos.z));
    }
}
