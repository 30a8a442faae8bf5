/*
 * Replays a recorded racket swing. GetPraticeData turns JSON samples into per-frame rotations and
 * position steps. A coroutine then resets the scene and calls Init, and FixedUpdate advances
 * frames at a rate set by animSpeed. Each frame snaps the racket to its recorded rotation, adds
 * its step to a running base position and reports progress to AnimationController. CustomDragPlay
 * jumps to any point by rebuilding that base from the steps. nowIndex, animPlayState, hasInit and
 * the static FrameCount are shared by these paths; a finished playback sets state 2 and pauses
 * until OnPauseResumed restarts it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JSONCustom;

public class RecketController : MonoBehaviour
{
	public Xft.XWeaponTrail SimpleTrail;
	/// <summary>
	/// Trail mesh object, taken from SimpleTrail on first use by TrailFixed.
	/// </summary>
	private GameObject TrailObj;
	public SingleRecketRotate RotateCtrl;
	//录制数据
	public GameObject RecketObj;
	public GameObject DemoMoveObj;
	public GameObject DemoMoveObj2;
	public AnimationController AnimationCtrl;
	public GameObject HandObj;
	/// <summary>
	/// Normal playback rate; animSpeed is either this or a fifth of it, as toggled by
	/// SingleReceketSlowAction.
	/// </summary>
	private float animOrginSpeed = 1f;
	private float animSpeed = 1f;

	/// <summary>
	/// Seconds of playback per recorded frame at animSpeed 1.
	/// </summary>
	private float aimClipTime = 0.01f;
	/// <summary>
	/// Time added per FixedUpdate call; the engine's own fixed step is not read, so the playback
	/// rate depends on how often FixedUpdate runs.
	/// </summary>
	private float fixedUpdateTime = 0.01f;
	/// <summary>
	/// Unspent time carried between FixedUpdate calls, cleared by ResetPosRotation.
	/// </summary>
	private float fixedUpdateWaitTime;

	/// <summary>
	/// Number of recorded frames, set from the latest data set. Being static, it is shared by every
	/// instance of this component.
	/// </summary>
	static int FrameCount = 100;
	
	private Vector3 orginSpeed = Vector3.zero;
	private List<Quaternion> Rotations;
	private List<Vector3> Distances;
	private List<Vector3> AllMovePoints;

	private bool hasInit = false;
	private Vector3 orginPosition;
	private Quaternion orginRotation;
	/// <summary>
	/// Position after the last whole frame played; playAnim adds each step to it, and
	/// getPositionByIndex and ResetRecket rewrite it.
	/// </summary>
	private Vector3 recketObjNowIndexPos;
	//核心流程参数
	private int nowIndex = 0;
	private int animPlayState = 0;
	// 0 起始值计算
	// 1 动画播放
	// 2 结束值回归
	void Awake(){
		// Captured from the scene before InitAllState zeroes the racket's position, so ResetRecket
		// returns the racket to this scene pose.
		orginPosition = RecketObj.transform.localPosition;
		recketObjNowIndexPos = RecketObj.transform.localPosition;
		Messenger.AddListener<string>("GetPraticeData",
		                         GetPraticeData);
		Messenger.AddListener("SwitchHand", SwitchHand);
		Messenger.AddListener("SwitchDirction", SwitchDirction);
		Messenger.AddListener("SingleReceketSlowAction", SingleReceketSlowAction);
	}
	void Start(){
		GetPraticeData("{\"data\":[{\"q1\":-0.7,\"q2\":0.12,\"q3\":0.14,\"q4\":-0.67,\"ax\":-0.000461805,\"ay\":-0.000002038139,\"az\":0.000163268},{\"q1\":-0.7,\"q2\":0.14,\"q3\":0.16,\"q4\":-0.67,\"ax\":-0.002385593,\"ay\":-0.000232176,\"az\":0.000828405},{\"q1\":-0.69,\"q2\":0.16,\"q3\":0.18,\"q4\":-0.67,\"ax\":-0.003889125,\"ay\":-0.000645186,\"az\":0.001183002},{\"q1\":-0.68,\"q2\":0.18,\"q3\":0.2,\"q4\":-0.67,\"ax\":-0.005589019,\"ay\":-0.001492814,\"az\":0.001549503},{\"q1\":-0.66,\"q2\":0.2,\"q3\":0.22,\"q4\":-0.67,\"ax\":-0.007325453,\"ay\":-0.002437966,\"az\":0.001036416},{\"q1\":-0.65,\"q2\":0.22,\"q3\":0.24,\"q4\":-0.66,\"ax\":-0.00991579,\"ay\":-0.003778935,\"az\":0.00080436},{\"q1\":-0.65,\"q2\":0.25,\"q3\":0.26,\"q4\":-0.66,\"ax\":-0.01265934,\"ay\":-0.005329241,\"az\":-0.000171017},{\"q1\":-0.64,\"q2\":0.27,\"q3\":0.29,\"q4\":-0.64,\"ax\":-0.01567846,\"ay\":-0.007165055,\"az\":-0.001331135},{\"q1\":-0.63,\"q2\":0.28,\"q3\":0.32,\"q4\":-0.63,\"ax\":-0.01919659,\"ay\":-0.009684535,\"az\":-0.003052203},{\"q1\":-0.62,\"q2\":0.3,\"q3\":0.36,\"q4\":-0.61,\"ax\":-0.02306306,\"ay\":-0.01283264,\"az\":-0.005214171},{\"q1\":-0.61,\"q2\":0.32,\"q3\":0.4,\"q4\":-0.58,\"ax\":-0.02716477,\"ay\":-0.01733636,\"az\":-0.007693318},{\"q1\":-0.6,\"q2\":0.33,\"q3\":0.44,\"q4\":-0.56,\"ax\":-0.03116982,\"ay\":-0.02393116,\"az\":-0.01059784},{\"q1\":-0.58,\"q2\":0.35,\"q3\":0.49,\"q4\":-0.52,\"ax\":-0.03422383,\"ay\":-0.03277531,\"az\":-0.01376479},{\"q1\":-0.55,\"q2\":0.36,\"q3\":0.55,\"q4\":-0.49,\"ax\":-0.03518812,\"ay\":-0.04406676,\"az\":-0.01707562},{\"q1\":-0.52,\"q2\":0.37,\"q3\":0.61,\"q4\":-0.44,\"ax\":-0.03326886,\"ay\":-0.05730351,\"az\":-0.01983855},{\"q1\":-0.48,\"q2\":0.38,\"q3\":0.67,\"q4\":-0.39,\"ax\":-0.02739449,\"ay\":-0.07198405,\"az\":-0.0217438},{\"q1\":-0.43,\"q2\":0.38,\"q3\":0.74,\"q4\":-0.33,\"ax\":-0.01693516,\"ay\":-0.08672763,\"az\":-0.02217197},{\"q1\":-0.37,\"q2\":0.36,\"q3\":0.8,\"q4\":-0.26,\"ax\":-0.001695428,\"ay\":-0.1000393,\"az\":-0.02077655},{\"q1\":-0.3,\"q2\":0.35,\"q3\":0.85,\"q4\":-0.19,\"ax\":0.01781087,\"ay\":-0.1105195,\"az\":-0.01764138},{\"q1\":-0.22,\"q2\":0.33,\"q3\":0.9,\"q4\":-0.13,\"ax\":0.04110725,\"ay\":-0.116593,\"az\":-0.0129342},{\"q1\":-0.14,\"q2\":0.31,\"q3\":0.93,\"q4\":-0.06,\"ax\":0.06663288,\"ay\":-0.1177503,\"az\":-0.007193848},{\"q1\":-0.05,\"q2\":0.31,\"q3\":0.94,\"q4\":0,\"ax\":0.09107584,\"ay\":-0.1136807,\"az\":-0.001097229},{\"q1\":0.02,\"q2\":0.33,\"q3\":0.93,\"q4\":0.06,\"ax\":0.1153364,\"ay\":-0.1060638,\"az\":0.005259385},{\"q1\":0.1,\"q2\":0.35,\"q3\":0.91,\"q4\":0.12,\"ax\":0.1383185,\"ay\":-0.0952618,\"az\":0.01143968},{\"q1\":0.17,\"q2\":0.37,\"q3\":0.88,\"q4\":0.19,\"ax\":0.1593453,\"ay\":-0.08094636,\"az\":0.01782238},{\"q1\":0.22,\"q2\":0.37,\"q3\":0.85,\"q4\":0.27,\"ax\":0.1777876,\"ay\":-0.06388707,\"az\":0.02377409},{\"q1\":0.26,\"q2\":0.38,\"q3\":0.81,\"q4\":0.34,\"ax\":0.1938187,\"ay\":-0.04502732,\"az\":0.02912378},{\"q1\":0.29,\"q2\":0.38,\"q3\":0.76,\"q4\":0.41,\"ax\":0.2078832,\"ay\":-0.02543821,\"az\":0.0333578},{\"q1\":0.3,\"q2\":0.39,\"q3\":0.71,\"q4\":0.48,\"ax\":0.2199528,\"ay\":-0.005527766,\"az\":0.0358109},{\"q1\":0.31,\"q2\":0.38,\"q3\":0.67,\"q4\":0.54,\"ax\":0.2303668,\"ay\":0.01438311,\"az\":0.03657316},{\"q1\":0.32,\"q2\":0.36,\"q3\":0.62,\"q4\":0.59,\"ax\":0.2399636,\"ay\":0.03375638,\"az\":0.03560089},{\"q1\":0.34,\"q2\":0.33,\"q3\":0.59,\"q4\":0.64,\"ax\":0.2491799,\"ay\":0.05264534,\"az\":0.03294913},{\"q1\":0.37,\"q2\":0.29,\"q3\":0.55,\"q4\":0.67,\"ax\":0.2583696,\"ay\":0.07102115,\"az\":0.02898565},{\"q1\":0.4,\"q2\":0.25,\"q3\":0.52,\"q4\":0.7,\"ax\":0.2673188,\"ay\":0.08912167,\"az\":0.02387548},{\"q1\":0.44,\"q2\":0.21,\"q3\":0.49,\"q4\":0.71,\"ax\":0.2760682,\"ay\":0.1070751,\"az\":0.01809709},{\"q1\":0.47,\"q2\":0.17,\"q3\":0.45,\"q4\":0.72,\"ax\":0.2841911,\"ay\":0.1250397,\"az\":0.01180138},{\"q1\":0.5,\"q2\":0.14,\"q3\":0.41,\"q4\":0.74,\"ax\":0.2915744,\"ay\":0.1428825,\"az\":0.005271581},{\"q1\":0.51,\"q2\":0.12,\"q3\":0.37,\"q4\":0.75,\"ax\":0.2982287,\"ay\":0.1606225,\"az\":-0.001636513},{\"q1\":0.52,\"q2\":0.1,\"q3\":0.33,\"q4\":0.77,\"ax\":0.3044849,\"ay\":0.1783178,\"az\":-0.008743189},{\"q1\":0.53,\"q2\":0.08,\"q3\":0.29,\"q4\":0.78,\"ax\":0.310371,\"ay\":0.1957896,\"az\":-0.01606251},{\"q1\":0.53,\"q2\":0.06,\"q3\":0.25,\"q4\":0.8,\"ax\":0.3157542,\"ay\":0.2128694,\"az\":-0.02353135},{\"q1\":0.53,\"q2\":0.04,\"q3\":0.21,\"q4\":0.81,\"ax\":0.32084,\"ay\":0.2295209,\"az\":-0.03110764},{\"q1\":0.54,\"q2\":0.02,\"q3\":0.17,\"q4\":0.81,\"ax\":0.3257591,\"ay\":0.2457289,\"az\":-0.03871975},{\"q1\":0.54,\"q2\":0,\"q3\":0.13,\"q4\":0.82,\"ax\":0.3306534,\"ay\":0.261589,\"az\":-0.04628692},{\"q1\":0.54,\"q2\":-0.01,\"q3\":0.1,\"q4\":0.82,\"ax\":0.3355713,\"ay\":0.2773965,\"az\":-0.05390177},{\"q1\":0.54,\"q2\":-0.03,\"q3\":0.07,\"q4\":0.83,\"ax\":0.3404902,\"ay\":0.2930353,\"az\":-0.06153988},{\"q1\":0.54,\"q2\":-0.04,\"q3\":0.04,\"q4\":0.83,\"ax\":0.3454734,\"ay\":0.3086707,\"az\":-0.06931085},{\"q1\":0.53,\"q2\":-0.05,\"q3\":0.02,\"q4\":0.83,\"ax\":0.3505577,\"ay\":0.324501,\"az\":-0.07695726},{\"q1\":0.53,\"q2\":-0.07,\"q3\":0,\"q4\":0.84,\"ax\":0.3558545,\"ay\":0.340416,\"az\":-0.08449125},{\"q1\":0.52,\"q2\":-0.08,\"q3\":-0.01,\"q4\":0.84,\"ax\":0.3613111,\"ay\":0.3564307,\"az\":-0.09193073},{\"q1\":0.52,\"q2\":-0.09,\"q3\":-0.02,\"q4\":0.84,\"ax\":0.3669131,\"ay\":0.372627,\"az\":-0.09927224}]}");
	}
	/// <summary>
	/// Any exception from removal is swallowed so destruction continues.
	/// </summary>
	void OnDestroy(){
		try{
			Messenger.RemoveListener<string>("GetPraticeData",
			                                 GetPraticeData);
			Messenger.RemoveListener("SwitchHand", SwitchHand);
			Messenger.RemoveListener("SwitchDirction", SwitchDirction);
			Messenger.RemoveListener("SingleReceketSlowAction", SingleReceketSlowAction);
		}catch{
		}
	}

	void FixedUpdate(){
		// Stops while data is loading (hasInit false), after the last frame, or while
		// AnimationCtrl is not playing. With empty data FrameCount is 0, so nowIndex 0 > -1 always
		// returns here.
		if(animPlayState == 2 || !hasInit || !AnimationCtrl.IsPlaying || nowIndex > FrameCount - 1){
			return;
		}
		// Steps by animSpeed: at 0.2 one frame plays every five fixed steps; the remainder carries over.
		fixedUpdateWaitTime += fixedUpdateTime;
		// At animSpeed 1, animRealTime is 0.01 and each call adds 0.01, so one frame plays per
		// call.
		float animRealTime = aimClipTime / animSpeed;
		int frame = 0;
		// The loop also stops as soon as the last frame sets state 2.
		for(; frame < Mathf.FloorToInt(fixedUpdateWaitTime / animRealTime) && nowIndex < FrameCount && animPlayState != 2; frame++){
			playAnim(true);
		}
		// Only the time spent on frames actually played is removed.
		fixedUpdateWaitTime -= frame * animRealTime;
	}

	/// <summary>
	/// Moves to a point given as progress from 0 to 1 without advancing playback. Example:
	/// FrameCount 100 and progress 0.5 give realIndex 49.5, so nowIndex 49 and a rotation halfway
	/// from frame 49 to frame 50.
	/// </summary>
	public void CustomDragPlay(float _progress){
		if(!hasInit){
			return;
		}
		
		// A trail frozen by AnimPaused is rebuilt so it starts from the new point.
		if(SimpleTrail.isPausing){
			initTrail();
		}
		
		// Clears a finished state 2 so FixedUpdate can play on from the dragged point.
		animPlayStateToZero();
		//如果是拖动状态，那根据拖动进度更新索引和位置即可
		float realIndex = _progress * (FrameCount - 1);
		
		nowIndex = Mathf.FloorToInt(realIndex);
		float lerpValue = realIndex - nowIndex;
		if(lerpValue == 0){
			RecketObj.transform.localRotation = Rotations[nowIndex];
		}else if(nowIndex < FrameCount - 1){
			RecketObj.transform.localRotation = Quaternion.Lerp(Rotations[nowIndex], Rotations[nowIndex + 1], lerpValue);
		}else{
			RecketObj.transform.localRotation = Rotations[nowIndex];
		}
		// Only recketObjNowIndexPos is updated here; the racket's position changes on the next
		// playAnim.
		getPositionByIndex(nowIndex, lerpValue);
	}
	
	/// <summary>
	/// Rebuilds the position from scratch as orginPosition plus the sum of Distances[0.._index - 1],
	/// plus _lerp of the next step. It does not depend on earlier playback.
	/// </summary>
	private void getPositionByIndex(int _index, float _lerp){
		// Indexes past the last frame leave nowIndex and the base position unchanged.
		if(_index > FrameCount - 1){	//如果进度超过播放索引长度，更新在末尾
			return;
		}
		
		Vector3 start_distance = Vector3.zero;
		Vector3 pos = Vector3.zero;
		// The sum stops before _index, so the next playAnim adds that step once. Example: _index 2
		// adds steps 0 and 1.
		for(int i = 0; i < _index && i < FrameCount; i++){
			pos += Distances[i];
		}
		nowIndex = _index;	//如果当前的帧索引是存在的，则更新帧索引
		//如果变化的小数部分存在，则在原处加上这一点的插值
		orginSpeed = start_distance;
		if(_lerp > 0){
			// CustomDragPlay passes a fraction only when _index is below FrameCount - 1, so _index
			// + 1 stays in range. Example: _index 2 with _lerp 0.5 adds half of Distances[3] to
			// steps 0 and 1.
			pos += Vector3.Lerp(Vector3.zero, Distances[_index + 1], _lerp);
		}

		recketObjNowIndexPos = orginPosition + pos;
	}

	/// <summary>
	/// Installs a data set and rewinds to frame 0: orginRotation comes from the first frame, speed
	/// returns to normal and the racket goes back to orginPosition. hasInit is set last so
	/// FixedUpdate and CustomDragPlay wait until all of this is done. A null or empty rotations
	/// list keeps the previous orginRotation.
	/// </summary>
	public void Init(List<Quaternion> rotations, List<Vector3> distances){
		Rotations = rotations;
		Distances = distances;

		if(rotations != null && rotations.Count > 0){
			orginRotation = rotations[0];
		}

		animPlayStateToZero();
		ResetPosRotation();
		NormalAction();
		AnimationCtrl.Init();

		hasInit = true;
	}

	/// <summary>
	/// Applies frame nowIndex. With add_index true it snaps to that frame's rotation, adds its full
	/// step to the base and advances nowIndex; with false it blends toward the next rotation and a
	/// fraction of the step, leaving base and index unchanged. FixedUpdate calls it with true.
	/// </summary>
	private void playAnim(bool add_index, float lerp_value = 0){
		if(nowIndex > FrameCount - 1){	//当索引超过总长度时，停止播放并全部回归原始状态
			return;
		}
		//不管是帧间还是平滑，旋转此时都使用索引插值，当索引跳跃结束时原始位置加上索引直接定位到某点
		if(add_index){
			RecketObj.transform.localRotation = Rotations[nowIndex];
		}else if(nowIndex < FrameCount - 1){
			RecketObj.transform.localRotation = Quaternion.Lerp(Rotations[nowIndex], Rotations[nowIndex + 1], lerp_value);
		}else{
			RecketObj.transform.localRotation = Rotations[nowIndex];
		}
		
		// Position moves only in state 0.
		if(animPlayState == 0){	//动画开始阶段
			//位置等直接播放
			if(add_index){
				Vector3 moveDistance = Distances[nowIndex];
				RecketObj.transform.localPosition = recketObjNowIndexPos + moveDistance;
				
				// Committing the new position makes each whole frame build on the previous one.
				recketObjNowIndexPos = RecketObj.transform.localPosition;
			}else{
				Vector3 moveDistance = Distances[nowIndex];
				Vector3 lerpToDestination = Vector3.Lerp(Vector3.zero, moveDistance, lerp_value);	//当当前索引需要插值过渡时，直接瞬移，不需要判断速度
				RecketObj.transform.localPosition = recketObjNowIndexPos + lerpToDestination;
			}
		}
		
		if(add_index){
			nowIndex++;
		}
		
		AnimationCtrl.Play(getNowProgress(lerp_value));
		
		// State 2 blocks FixedUpdate, and ResetPosRotation(false) rewinds the index but leaves the
		// racket on its final pose and pauses the animation.
		if(nowIndex > FrameCount - 1){	//当索引超过总长度时，停止播放并全部回归原始状态
			animPlayState = 2;
			ResetPosRotation(false);
		}
	}
	
	/// <summary>
	/// Runs after nowIndex has been incremented, so it counts the frame just played. Example:
	/// FrameCount 100 and nowIndex 50 give 0.5, and lerp_value 0.5 adds 0.005.
	/// </summary>
	private float getNowProgress(float lerp_value){
		float framePerTime = (float)nowIndex / FrameCount;
		if(lerp_value == 0){
			return framePerTime;
		}
		return framePerTime + (1f / FrameCount) * lerp_value;
	}

	/// <summary>
	/// Pauses the trail and parents its mesh to the racket, so the frozen trail moves with the
	/// racket.
	/// </summary>
	public void AnimPaused(){
		//开始播放动画时如果有拖尾，则设置暂停
		TrailFixed(true);
	}
	
	public void OnPauseResumed(){
		//如果已经播放完毕，则重置拖尾，如果没有播放完则继续播放
		if(animPlayState == 2){
			ResetRecket();
			animPlayStateToZero();
			initTrail();
		}else{
			deInitTrail();
		}
	}
	
	/// <summary>
	/// Rewinds index and timing. reset_to_zero true also moves the racket to its origin and the
	/// animation to progress 0; false keeps the racket where it is and pauses the animation.
	/// </summary>
	void ResetPosRotation(bool reset_to_zero = true){
		nowIndex = 0;
		orginSpeed = Vector3.zero;
		fixedUpdateWaitTime = 0;
		
		if(reset_to_zero){
			ResetRecket();
			AnimationCtrl.Play(0f);
		}else{
			AnimationCtrl.PlayOrPause(false);
		}
	}
	
	void ResetRecket(){
		RecketObj.transform.localRotation = orginRotation;
		RecketObj.transform.localPosition = orginPosition;
		recketObjNowIndexPos = RecketObj.transform.localPosition;
	}
	
	void animPlayStateToZero(){
		animPlayState = 0;
	}

	/// <summary>
	/// Parses a JSON object whose data array holds one sample per frame. Every value is scaled by
	/// 0.01, and q2, q3, q4, q1 become x, y, z, w, so q1 is the scalar part; for example, q1 50
	/// gives w 0.5. The new lists are not installed here but passed to RacketAnimStart.
	/// </summary>
	public void GetPraticeData(string data_str){
		JSON jo = new JSON(data_str);
		List<JSON> data = jo.ToList<JSON>("data");
		List<Quaternion> new_rotations = new List<Quaternion>();
		List<Vector3> new_distances = new List<Vector3>();
		
		Quaternion new_q = Quaternion.identity;
		//赋值点坐标
		for(int i = 0; i < data.Count; i++){
			float new_q1 = data[i].ToFloat("q1") * 0.01f;
			float new_q2 = data[i].ToFloat("q2") * 0.01f;
			float new_q3 = data[i].ToFloat("q3") * 0.01f;
			float new_q4 = data[i].ToFloat("q4") * 0.01f;
			
			float acc_x = data[i].ToFloat("ax") * 0.01f;
			float acc_y = data[i].ToFloat("ay") * 0.01f;
			float acc_z = data[i].ToFloat("az") * 0.01f;
			
			Vector3 move_distance = new Vector3(acc_x, acc_y, acc_z);
			
			new_q = new Quaternion(new_q2, new_q3, new_q4, new_q1);
			new_rotations.Add(new_q);
			new_distances.Add(move_distance);
		}
		//重置Clip数据
		hasInit = false;
		// hasInit is already false, so FixedUpdate and CustomDragPlay stay idle while FrameCount
		// already matches the new lists.
		FrameCount = new_rotations.Count;

		StartCoroutine(RacketAnimStart(new_rotations, new_distances));
	}
	/// <summary>
	/// 第一桢为环境准备帧，第二帧开始进行轨迹数据填充
	/// </summary>
	/// <returns>The anim start.</returns>
	IEnumerator RacketAnimStart(List<Quaternion> rotations, List<Vector3> distances){
		InitAllState();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		//初始化场景状态
		Init(rotations, distances);
		//初始化拖尾
		initTrail();
	}
	
	/// <summary>
	/// Clears the rotation of this object, the racket, its parent and its grandparent, and zeroes
	/// the racket's position. RecketObj needs at least two ancestors, or parent.parent is null and
	/// this throws.
	/// </summary>
	private void InitAllState(){
		//角速度逻辑重置所有璇转
		RotateCtrl.Init();
		//重置心脏
		transform.localRotation = Quaternion.identity;
		//重置部分视觉角度为起始值
		RecketObj.transform.parent.parent.localRotation = Quaternion.identity;
		RecketObj.transform.parent.localRotation = Quaternion.identity;
		//重置拍子旋转角度和位置
		RecketObj.transform.localRotation = Quaternion.identity;
		RecketObj.transform.localPosition = Vector3.zero;
	}

	public void SingleReceketSlowAction(){
		// Toggles between normal speed and a fifth of it; two calls restore the rate.
		if(animSpeed == animOrginSpeed){	//+ -
			animSpeed = animOrginSpeed * 0.2f;
		}else{	// - +
			animSpeed = animOrginSpeed;
		}
	}

	/// <summary>
	/// Init calls this, so every new data set starts at normal speed.
	/// </summary>
	public void NormalAction(){
		if(animSpeed != animOrginSpeed){
			animSpeed = animOrginSpeed;
		}
	}
	
	/// <summary>
	/// Mirrors the hand by negating its x scale; a second call undoes it.
	/// </summary>
	public void SwitchHand(){
		Vector3 new_scale = new Vector3(HandObj.transform.localScale.x * -1f, HandObj.transform.localScale.y, HandObj.transform.localScale.z);
		HandObj.transform.localScale = new_scale;
	}
	/// <summary>
	/// Turns the hand 180 degrees about its own up axis; two calls bring it back.
	/// </summary>
	public void SwitchDirction(){
		HandObj.transform.Rotate(Vector3.up * 180f);
	}

	/// <summary>
	/// Fits a plane through the first, middle and last path points (for 5 points, indexes 0, 2 and
	/// 4) and takes its normal from the cross product. DemoMoveObj is turned to face that normal
	/// and then the camera, and the yaw difference between the two is applied to the racket's
	/// parent. GetAllMovePoint must fill AllMovePoints first.
	/// </summary>
	void PacketGetBestFitRotation(){
		if(AllMovePoints.Count > 0){
			Vector3 v1 = AllMovePoints[0];
			Vector3 v2 = AllMovePoints[AllMovePoints.Count/2];
			Vector3 v3 = AllMovePoints[AllMovePoints.Count - 1];
			Vector3 v12 = v2 - v1;
			Vector3 v13 = v3 - v1;
			Vector3 v123 = Vector3.Cross(v12, v13);
			
			//摄像机情况下第一次求法线角度
			DemoMoveObj.transform.rotation.SetLookRotation(v123);
			Quaternion q = Quaternion.LookRotation(v123);
			
			DemoMoveObj.transform.rotation = q;
			var afterRotation = DemoMoveObj.transform.rotation.eulerAngles.y;
			DemoMoveObj.transform.LookAt(Camera.main.transform.position, transform.up);
			//第二次     旋转修正目前只为cameraup方向修正
			
			RecketObj.transform.parent.Rotate(Vector3.up * (DemoMoveObj.transform.rotation.eulerAngles.y - afterRotation));
		}
	}
	/// <summary>
	/// Walks DemoMoveObj2 through every step from its current world position and records each
	/// position, so a second call continues from where the first ended.
	/// </summary>
	void GetAllMovePoint(){
		AllMovePoints = new List<Vector3>();
		Vector3 start_distance = Vector3.zero;
		for(int i = 0; i < FrameCount; i++){
			DemoMoveObj2.transform.localRotation = Rotations[i];
			Vector3 moveDistance = Distances[i];
			DemoMoveObj2.transform.position += moveDistance;
			AllMovePoints.Add(DemoMoveObj2.transform.position);
		}
	}

	/// <summary>
	/// Unparents and destroys the old trail mesh before the trail is reset and turned on.
	/// </summary>
	void initTrail(){
		TrailFixed(false);
		// 这里必须进行重置否则拖尾会是播放上一次的画面
		SimpleTrail.Init();
		//需要先重置在开启否则无法重置产生的特效
		SimpleTrail.Activate();
	}

	/// <summary>
	/// Unpauses the trail without rebuilding it.
	/// </summary>
	void deInitTrail(float _time = 0.1f){
		//停止播放  生成的同时如果错误会和活动中的特效冲突       _time本来计划设置断的数量，后来弃用
		SimpleTrail.PauseSet(false);
	}
	
	/// <summary>
	/// While TrailObj is null nothing changes. true pauses the trail and parents the mesh to the
	/// racket; false destroys the trail, unparents the mesh, resets its local pose and unpauses it.
	/// </summary>
	private void TrailFixed(bool _fixed){
		if(TrailObj == null){
			TrailObj = SimpleTrail.mMeshObj;
		}
		
		if(_fixed){
			if(TrailObj != null){
				SimpleTrail.PauseSet(true);
				TrailObj.transform.parent = RecketObj.transform;
			}
		}else{
			if(TrailObj != null){
				SimpleTrail.DestroyTrail();
				TrailObj.transform.parent = null;
				TrailObj.transform.localPosition = Vector3.zero;
				TrailObj.transform.localRotation = Quaternion.identity;
				
				SimpleTrail.PauseSet(false);
			}
		}
	}
}
