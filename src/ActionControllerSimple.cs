using UnityEngine;
using Xft;

/// <summary>
/// The demo player of the stroke view: keeps the demo stroke chosen for the current stroke, plays
/// it on demand, draws its key points (types 2 and 3) and keeps where the racket and the hand are
/// at the stroke's highest point.
/// </summary>
public class ActionControllerSimple : ActionControllerFixPos
{
    public XWeaponTrail SimpleTrail;
    public GameObject HandObj;

    // Racket and hand at the HighestPointGet event, in this object's space.
    public Vector3 HighestPoint = Vector3.zero;
    public Vector3 HighestHandPoint = Vector3.zero;

    private int demoType = 0;                   // 0: no demo stroke chosen
    private int demoOffset = 0;
    private string animationName = string.Empty;    // set once the demo stroke has played

    public void SetPlayTypeOffset(int _type, int _offset)
    {
        demoType = _type;
        demoOffset = _offset;
    }

    public void PlayAnim()
    {
        if (demoType < ActionController.TypeStartPos)
        {
            return;
        }
        PlayAnim(demoType, demoOffset);
        animationName = ActionController.AniamtionNameArr[demoType - ActionController.TypeStartPos][demoOffset];
    }

    // Forgets the demo stroke and clears what was drawn for it.
    public void ResetAnimationName()
    {
        animationName = string.Empty;
        demoType = 0;
        demoOffset = 0;
        ClearDrawThings();
    }

    public bool HasGotAnimation()
    {
        return animationName != string.Empty;
    }

    public void DeInitTrail(float _time)
    {
        SimpleTrail.StopSmoothly(_time);
    }

    // Draws a key point (types 2 and 3) at progress100 percent of the demo stroke, between its
    // start and end times.
    public void DrawKeyPoint(int progress100, int point_type)
    {
        if (demoType < ActionController.TypeStartPos || point_type < 2 || point_type > 3)
        {
            return;
        }
        if (progress100 < 0 || progress100 > 100)
        {
            return;
        }
        float startPos = ActionController.ActionStartPos[demoType - ActionController.TypeStartPos][demoOffset];
        float endPos = ActionController.ActionEndPos[demoType - ActionController.TypeStartPos][demoOffset];
        float progress = startPos + (endPos - startPos) * progress100 * 0.01f;
        DrawKeyPoint(progress, demoType, demoOffset, point_type);
    }

    // Animation event at the top of the swing.
    public void HighestPointGet()
    {
        HighestPoint = transform.InverseTransformPoint(PacketPosObj.transform.position);
        HighestHandPoint = transform.InverseTransformPoint(HandObj.transform.position);
    }
}
