// Stand-in for NGUI's UIPanel (NGUI is not available here): the root of a group of widgets; nothing drawn.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
}
