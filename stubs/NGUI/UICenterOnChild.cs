// Stand-in for NGUI's UICenterOnChild (NGUI is not available here): src only switches it on and off;
// there is no scroll view here to centre.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
}
