/*
 * Builds a static angle diagram once in Start: a line extended past startPoint, a reference line,
 * and a dashed arc around endPoint whose span follows a DrawBaseball's angle. Speed and angle
 * labels take their text from the same component and are then offset according to which angle
 * range applies.
 */
using UnityEngine;

public class BaseParent : MonoBehaviour {
    public Transform endPoint;
    public Transform startPoint;
    public LineRenderer line01;
    public LineRenderer line02;
    public TextMesh speed;
    public TextMesh angle;

    DrawBaseball manager;

    Vector3 baseVec;
    Vector3[] position;

    public GameObject lineParent;
     
    // Use this for initialization
    public void Start () {
        // Looked up as the third child of this object's parent, so that sibling order must already
        // hold when Start runs.
        manager = transform.parent.GetChild(2).GetComponent<DrawBaseball>();

        //父物体endPoint
        this.line01.SetPosition(0, endPoint.position);
        //父物体startPoint
        this.line01.SetPosition(1, startPoint.position + (startPoint.position - endPoint.position) * 0.5f);

        this.line02.SetPosition(0, endPoint.position);
        this.line02.SetPosition(1,new Vector3(0.4f, endPoint.position.y, startPoint.position.z));

        // The labels read these values only once here, so later input changes need a fresh
        // instance.
        speed.text = manager.speed.ToString()+"km/h";
        angle.text = manager.angle.ToString()+"°";


        //计算baseVec
        baseVec = new Vector3(startPoint.position.x, endPoint.position.y, startPoint.position.z) +
            (new Vector3(startPoint.position.x, endPoint.position.y, startPoint.position.z) - endPoint.position) - endPoint.position;

        //创建白色线段的端点数量
        position = new Vector3[Mathf.Max(Mathf.Abs((int)manager.angle), 2)];


        // Points sit 0.2 from endPoint, one per degree; positive angles rotate clockwise about z,
        // others counterclockwise.
        if (manager.angle > 0)
        {
            for (int i = 0; i < position.Length; i++)
            {
                position[i] = endPoint.position + Quaternion.Euler(new Vector3(0, 0,-i)) * (baseVec.normalized * 0.2f);
            }
        }
        else
        {
            for (int i = 0; i < position.Length; i++)
            {
                position[i] = endPoint.position + Quaternion.Euler(new Vector3(0, 0, i)) * (baseVec.normalized * 0.2f);
            }
        }

        #region 角度
        int time = 0;

        //左边
        if (manager.angle > 0 && manager.angle < 90)
        {
            // Joins points i and i+2 on every fourth step to form dashes, one per child of
            // lineParent, so lineParent needs enough children. For 30 points, pairs (0,2) through
            // (24,26) give seven dashes.
            for (int i = 0, j = 2; i < position.Length && j < position.Length; i += 4, j += 4)
            {
                
                lineParent.transform.GetChild(time).GetComponent<LineRenderer>().SetPosition(0,
                    (position[i]));
                lineParent.transform.GetChild(time++).GetComponent<LineRenderer>().SetPosition(1, (position[j]));
            }
            // With seven dashes, (int)(7/2f+1) places the label beside point 4, nudged right.
            angle.transform.position = position[(int)(time / 2f + 1)] + new Vector3(0.15f, 0, 0);

            speed.transform.position += new Vector3(0, 0.1f, 0);
        }
        //右边
        else if (manager.angle < 0 && manager.angle > -90)
        {
            for (int i = 0, j = 2; i < position.Length && j < position.Length; i += 4, j += 4)
            {
                lineParent.transform.GetChild(time).GetComponent<LineRenderer>().SetPosition(0,
                    (position[i]));
                lineParent.transform.GetChild(time++).GetComponent<LineRenderer>().SetPosition(1, (position[j]));
            }
            angle.transform.position = position[(int)(time / 2f + 1)] + new Vector3(0.15f, 0.1f, 0);

        }
        else if (manager.angle == 90 || manager.angle == -90)
        {
            // At exactly ±90 no dashes are drawn; only the angle label is shifted.
            angle.transform.position += new Vector3(0.15f, 0, 0);
        }
        else if (manager.angle == 0)
        {
            speed.transform.position -= new Vector3(0.1f , 0,0);
        }
        #endregion


    }

}
