/*
 * Toggles playback from a click and shows a play or pause sprite. OnClick flips showPlayBtn and
 * asks AnimtionCtrl to play when it becomes false; the sprite changes only when SetState is
 * called.
 */
using UnityEngine;

public class SingleRecketPlayPauseBtn : MonoBehaviour
{
    public AnimationController AnimtionCtrl;
    public UISprite BntBmp;
    public string[] BtnBmpName = new string[] { "Play", "Pause" };
    bool showPlayBtn = true;

    void Awake()
    {
        showPlayBtn = true;
    }

    void OnClick()
    {
        showPlayBtn = !showPlayBtn;
        AnimtionCtrl.PlayOrPause(!showPlayBtn);
    }
    public void SetState(bool is_pausing)
    {
        showPlayBtn = is_pausing;
        if (is_pausing)
        {
            BntBmp.spriteName = BtnBmpName[0];
        }
        else
        {
            BntBmp.spriteName = BtnBmpName[1];
        }
        BntBmp.MakePixelPerfect();
    }
}
