// Stand-in for NGUI's UITexture (NGUI is not available here): the texture shown; nothing drawn.
using UnityEngine;

public class UITexture : MonoBehaviour
{
    public Texture mainTexture;
}
