using UnityEngine;

/// <summary>
/// Play state of the racket views: keeps the slider on the playback progress, the play button's
/// sprite, and tells the racket controller when playback pauses, resumes or is dragged.
/// </summary>
public class AnimationController : MonoBehaviour
{
    public UISlider Slider;
    public SingleRecketPlayPauseBtn PlayPauseBtn;
    public GameObject RecketController;         // gets OnPauseResumed, AnimPaused and CustomDragPlay

    public bool IsPlaying { get; private set; }

    // Set while Play moves the slider, so that change is not taken for a drag.
    private bool settingSlider = false;

    void Awake()
    {
        EventDelegate.Add(Slider.onChange, onSliderChange);
    }

    // A new replay: playing, with the pause sprite showing.
    public void Init()
    {
        IsPlaying = true;
        PlayPauseBtn.SetState(false);
    }

    // Moves the slider to the playback progress (0..1).
    public void Play(float progress)
    {
        settingSlider = true;
        Slider.value = progress;
        settingSlider = false;
    }

    public void PlayOrPause(bool play)
    {
        IsPlaying = play;
        PlayPauseBtn.SetState(!play);
        if (play)
        {
            RecketController.SendMessage("OnPauseResumed");
        }
        else
        {
            RecketController.SendMessage("AnimPaused");
        }
    }

    // Any slider change not made by Play is the user's drag.
    void onSliderChange()
    {
        if (settingSlider)
        {
            return;
        }
        RecketController.SendMessage("CustomDragPlay", Slider.value);
    }
}
