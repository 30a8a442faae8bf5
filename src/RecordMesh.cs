using UnityEngine;

/// <summary>
/// The recorded swing mesh; hasDraw says whether it has been drawn for the current data.
/// </summary>
public class RecordMesh : MonoBehaviour
{
    public static bool hasDraw = false;
}
