/*
 * Turns RotateObj by drag while playback is stopped: horizontal drag yaws it about its local up
 * axis, vertical drag pitches it about its local right axis. Both steps scale with unscaled frame
 * time and RotateSpeed. xRotateAngel tracks the total pitch so it stays between -110 and 0
 * degrees; Init clears only that count.
 */
using UnityEngine;

/// <summary>
/// 拍子可以旋转  绕Y轴   X轴最大范围在-110度
/// </summary>
public class SingleRecketRotate : MonoBehaviour
{
    public GameObject RotateObj;
    public GameObject AroundObj;
    public float RotateSpeed = 10;
    public AnimationController AniamtionCtrl;
    Vector2 MaxMinRange = new Vector2(-110, 0);
    float xRotateAngel = 0;

    public void Init()
    {
        xRotateAngel = 0;
    }
    void OnDrag(Vector2 delta)
    {
        if (AniamtionCtrl.IsPlaying)
        {
            return;
        }
        if (!RotateObj.activeSelf) return;
        if (delta.x != 0)
            RotateObj.transform.Rotate(Vector3.up * -1, (delta.x * Time.unscaledDeltaTime * RotateSpeed));
        if (delta.y != 0)
        {
            float x_rotate_angel = delta.y * Time.unscaledDeltaTime * RotateSpeed;
            xRotateRangeJudge(ref x_rotate_angel);
            RotateObj.transform.Rotate(Vector3.right, x_rotate_angel, Space.Self);
        }
    }

    /// <summary>
    /// x轴范围限制
    /// </summary>
    /// <param name="x_rotate_angel"></param>
    private void xRotateRangeJudge(ref float x_rotate_angel)
    {
        // Clamps the step so the running total stays in range. Example: a total of -100 and a step
        // of -20 would reach -120, so the step becomes -10 and the total -110.
        if (xRotateAngel + x_rotate_angel >= MaxMinRange.y)
        {
            x_rotate_angel = MaxMinRange.y - xRotateAngel;
            xRotateAngel = MaxMinRange.y;
        }
        else if (xRotateAngel + x_rotate_angel <= MaxMinRange.x)
        {
            x_rotate_angel = MaxMinRange.x - xRotateAngel;//获取差值
            xRotateAngel = MaxMinRange.x;
        }
        else
        {
            xRotateAngel += x_rotate_angel;
        }
    }
}
