// Stand-in for NGUI's UIInput (NGUI is not available here): the text typed into the field.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public string value = "";
}
