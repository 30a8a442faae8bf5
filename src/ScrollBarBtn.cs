/*
 * Pauses animation playback when this button is pressed, ignoring release.
 */
using UnityEngine;

public class ScrollBarBtn : MonoBehaviour {

	public AnimationController AniamtionCtrl;

	void OnPress(bool _press){
		if(_press){
			AniamtionCtrl.PlayOrPause(false);	//暂停播放，暂停播放时所有板子不动
		}
	}
}
