// Stand-in for NGUI's UILabel (NGUI is not available here): the text shown; nothing drawn.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
}
