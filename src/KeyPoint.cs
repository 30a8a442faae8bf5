using System.Collections.Generic;
using UnityEngine;
using Vectrosity;

/// <summary>
/// A key-point ball of the racket view: its speed label and a line from the racket to the ball.
/// </summary>
public class KeyPoint : MonoBehaviour
{
    public TextMesh SpeedText;
    private VectorLine line;

    public void Init(string speed_text, Vector3 start_pos, Vector3 end_pos)
    {
        SpeedText.text = speed_text;
        // A reused ball keeps one line only.
        ClearSpline();
        line = Tools.DrawLine(new List<Vector3> { start_pos, end_pos }, false, null, 5, Color.white);
    }

    public void ClearSpline()
    {
        if (line != null)
        {
            VectorLine.Destroy(ref line);
        }
    }
}
