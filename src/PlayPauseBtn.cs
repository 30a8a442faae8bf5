using UnityEngine;

/// <summary>
/// Play/pause button of the stroke view.
/// </summary>
public class PlayPauseBtn : MonoBehaviour
{
    public ActionController ActionCtrl;
    public UISprite BntBmp;
    public string[] BtnBmpName = new string[] { "Play", "Pause" };

    void OnClick()
    {
        ActionCtrl.PauseSet();
    }

    // Pausing shows the play sprite (BtnBmpName[0]), playing the pause sprite.
    public void SetState(bool is_pausing)
    {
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
