/*
 * Labels a marker for a point of the racket motion. Init(int) writes one label to both text meshes
 * with a red ball for types 0 and 2, another label with blue for 1 and 3; other values blank both
 * texts and leave the colour. Init(string) sets free text.
 */
using UnityEngine;

/// <summary>
/// 球拍运动的特殊点位
/// </summary>
public class SpecialPoint : MonoBehaviour
{
    public Renderer BallRender;
    public TextMesh Text3D;
    public TextMesh Text2D;
    public void Init(int _type)
    {
        switch (_type)
        {
            case 0://击球点
                Text3D.text = "击球点";
                Text2D.text = "击球点";
                // Renderer.material gives this renderer its own material instance, so other
                // markers keep their colour.
                BallRender.material.color = Color.red;
                break;
            case 1://最大速度点
                Text3D.text = "最大速度点";
                Text2D.text = "最大速度点";
                BallRender.material.color = Color.blue;
                break;
            case 2://击球点 无录制
                Text3D.text = "击球点";
                Text2D.text = "击球点";
                BallRender.material.color = Color.red;
                break;
            case 3://最大速度点 无录制
                Text3D.text = "最大速度点";
                Text2D.text = "最大速度点";
                BallRender.material.color = Color.blue;
                break;
            default:
                Text3D.text = string.Empty;
                Text2D.text = string.Empty;
                break;
        }
    }
    public void Init(string _text)
    {
        Text3D.text = _text;
        Text2D.text = _text;
    }

}
