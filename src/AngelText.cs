using System.Globalization;
using UnityEngine;

/// <summary>
/// Angle label; Init gets the angle times 100 (4550 shows "45.5°").
/// </summary>
public class AngelText : MonoBehaviour
{
    public TextMesh Text3D;

    public void Init(int angel100)
    {
        Text3D.text = (angel100 / 100f).ToString("0.##", CultureInfo.InvariantCulture) + "°";
    }
}
