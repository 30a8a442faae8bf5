// Stand-in for NGUI's UIGrid (NGUI is not available here): lays its active children out in cells.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine = 0;      // 0: one line without end
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    void Start()
    {
        Reposition();
    }

    // Places the active children in child order: along x (rows go down in -y) or, vertical, the other way.
    public void Reposition()
    {
        int x = 0;
        int y = 0;
        Transform myTrans = transform;
        for (int i = 0; i < myTrans.childCount; ++i)
        {
            Transform t = myTrans.GetChild(i);
            if (!t.gameObject.activeSelf) continue;
            float depth = t.localPosition.z;
            t.localPosition = (arrangement == Arrangement.Horizontal)
                ? new Vector3(cellWidth * x, -cellHeight * y, depth)
                : new Vector3(cellWidth * y, -cellHeight * x, depth);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }
}
