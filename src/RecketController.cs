using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JSONCustom;

public class RecketController : MonoBehaviour
{
	public Xft.XWeaponTrail SimpleTrail;
	private GameObject TrailObj;
	public SingleRecketRotate RotateCtrl;
	//录制数据
	public GameObject RecketObj;
	public GameObject DemoMoveObj;
	public GameObject DemoMoveObj2;
	public AnimationController AnimationCtrl;
	public GameObject HandObj;
	private float animOrginSpeed = 1f;
	private float animSpeed = 1f;

	private float aimClipTime = 0.01f;
	private float fixedUpdateTime = 0.01f;
	private float fixedUpdateWaitTime;

	static int FrameCount = 100;
	
	private Vector3 orginSpeed = Vector3.zero;
	private List<Quaternion> Rotations;
	private List<Vector3> Distances;
	private List<Vector3> AllMovePoints;

	private bool hasInit = false;
	private Vector3 orginPosition;
	private Quaternion orginRotation;
	private Vector3 recketObjNowIndexPos;
	//核心流程参数
	private int nowIndex = 0;
	private int animPlayState = 0;
	// 0 起始值计算
	// 1 动画播放
	// 2 结束值回归
	void Awake(){
		orginPosition = RecketObj.transform.localPosition;
		recketObjNowIndexPos = RecketObj.transform.localPosition;
		Messenger.AddListener<string>("GetPraticeData",
		                         GetPraticeData);
		Messenger.AddListener("SwitchHand", SwitchHand);
		Messenger.AddListener("SwitchDirction", SwitchDirction);
		Messenger.AddListener("SingleReceketSlowAction", SingleReceketSlowAction);
	}
	void Start(){
		// Runs the same parsing and start-up path as data arriving through the "GetPraticeData"
		// message.
		GetPraticeData("-0.7,0.12,0.14,-0.67,-0.000461805,-0.000002038139,0.000163268;-0.7,0.14,0.16,-0.67,-0.002385593,-0.000232176,0.000828405;-0.69,0.16,0.18,-0.67,-0.003889125,-0.000645186,0.001183002;-0.68,0.18,0.2,-0.67,-0.005589019,-0.001492814,0.001549503;-0.66,0.2,0.22,-0.67,-0.007325453,-0.002437966,0.001036416;-0.65,0.22,0.24,-0.66,-0.00991579,-0.003778935,0.00080436;-0.65,0.25,0.26,-0.66,-0.01265934,-0.005329241,-0.000171017;-0.64,0.27,0.29,-0.64,-0.01567846,-0.007165055,-0.001331135;-0.63,0.28,0.32,-0.63,-0.01919659,-0.009684535,-0.003052203;-0.62,0.3,0.36,-0.61,-0.02306306,-0.01283264,-0.005214171;-0.61,0.32,0.4,-0.58,-0.02716477,-0.01733636,-0.007693318;-0.6,0.33,0.44,-0.56,-0.03116982,-0.02393116,-0.01059784;-0.58,0.35,0.49,-0.52,-0.03422383,-0.03277531,-0.01376479;-0.55,0.36,0.55,-0.49,-0.03518812,-0.04406676,-0.01707562;-0.52,0.37,0.61,-0.44,-0.03326886,-0.05730351,-0.01983855;-0.48,0.38,0.67,-0.39,-0.02739449,-0.07198405,-0.0217438;-0.43,0.38,0.74,-0.33,-0.01693516,-0.08672763,-0.02217197;-0.37,0.36,0.8,-0.26,-0.001695428,-0.1000393,-0.02077655;-0.3,0.35,0.85,-0.19,0.01781087,-0.1105195,-0.01764138;-0.22,0.33,0.9,-0.13,0.04110725,-0.116593,-0.0129342;-0.14,0.31,0.93,-0.06,0.06663288,-0.1177503,-0.007193848;-0.05,0.31,0.94,0,0.09107584,-0.1136807,-0.001097229;0.02,0.33,0.93,0.06,0.1153364,-0.1060638,0.005259385;0.1,0.35,0.91,0.12,0.1383185,-0.0952618,0.01143968;0.17,0.37,0.88,0.19,0.1593453,-0.08094636,0.01782238;0.22,0.37,0.85,0.27,0.1777876,-0.06388707,0.02377409;0.26,0.38,0.81,0.34,0.1938187,-0.04502732,0.02912378;0.29,0.38,0.76,0.41,0.2078832,-0.02543821,0.0333578;0.3,0.39,0.71,0.48,0.2199528,-0.005527766,0.0358109;0.31,0.38,0.67,0.54,0.2303668,0.01438311,0.03657316;0.32,0.36,0.62,0.59,0.2399636,0.03375638,0.03560089;0.34,0.33,0.59,0.64,0.2491799,0.05264534,0.03294913;0.37,0.29,0.55,0.67,0.2583696,0.07102115,0.02898565;0.4,0.25,0.52,0.7,0.2673188,0.08912167,0.02387548;0.44,0.21,0.49,0.71,0.2760682,0.1070751,0.01809709;0.47,0.17,0.45,0.72,0.2841911,0.1250397,0.01180138;0.5,0.14,0.41,0.74,0.2915744,0.1428825,0.005271581;0.51,0.12,0.37,0.75,0.2982287,0.1606225,-0.001636513;0.52,0.1,0.33,0.77,0.3044849,0.1783178,-0.008743189;0.53,0.08,0.29,0.78,0.310371,0.1957896,-0.01606251;0.53,0.06,0.25,0.8,0.3157542,0.2128694,-0.02353135;0.53,0.04,0.21,0.81,0.32084,0.2295209,-0.03110764;0.54,0.02,0.17,0.81,0.3257591,0.2457289,-0.03871975;0.54,0,0.13,0.82,0.3306534,0.261589,-0.04628692;0.54,-0.01,0.1,0.82,0.3355713,0.2773965,-0.05390177;0.54,-0.03,0.07,0.83,0.3404902,0.2930353,-0.06153988;0.54,-0.04,0.04,0.83,0.3454734,0.3086707,-0.06931085;0.53,-0.05,0.02,0.83,0.3505577,0.324501,-0.07695726;0.53,-0.07,0,0.84,0.3558545,0.340416,-0.08449125;0.52,-0.08,-0.01,0.84,0.3613111,0.3564307,-0.09193073;0.52,-0.09,-0.02,0.84,0.3669131,0.372627,-0.09927224");
	}
	void OnDestroy(){
		// Any exception from removing a listener is swallowed, so teardown always finishes.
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
		// Frames advance only while initialized, playing and not finished. State 2 blocks this
		// until OnPauseResumed sets it back to 0.
		if(animPlayState == 2 || !hasInit || !AnimationCtrl.IsPlaying || nowIndex > FrameCount - 1){
			return;
		}
		//逐桢依次播放
		playAnim(true);
	}

	/// <summary>
	/// _progress is expected in 0..1. Example: with FrameCount 51, 0.51 gives realIndex 25.5, so
	/// frame 25 is blended halfway toward frame 26.
	/// </summary>
	public void CustomDragPlay(float _progress){
		if(!hasInit){
			return;
		}
		
		// A paused trail is rebuilt first, so scrubbing does not reuse the frozen mesh.
		if(SimpleTrail.isPausing){
			initTrail();
		}
		
		// Scrubbing forces the start stage, so later frames play forward from the scrubbed pose.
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
		getPositionByIndex(nowIndex, lerpValue);
	}
	
	/// <summary>
	/// Rebuilds the position from scratch as orginPosition plus the sum of Distances[0.._index],
	/// plus _lerp of the next step. It does not depend on earlier playback.
	/// </summary>
	private void getPositionByIndex(int _index, float _lerp){
		if(_index > FrameCount - 1){	//如果进度超过播放索引长度，更新在末尾
			return;
		}
		
		Vector3 start_distance = Vector3.zero;
		Vector3 pos = Vector3.zero;
		// The sum includes _index itself. Example: _index 2 adds steps 0, 1 and 2.
		for(int i = 0; i <= _index && i < FrameCount; i++){
			pos += Distances[i];
		}
		nowIndex = _index;	//如果当前的帧索引是存在的，则更新帧索引
		//如果变化的小数部分存在，则在原处加上这一点的插值
		orginSpeed = start_distance;
		if(_lerp > 0){
			// The fraction comes from the following step. A positive _lerp needs _index + 1 to be
			// a valid entry.
			pos += Vector3.Lerp(Vector3.zero, Distances[_index + 1], _lerp);
		}

		recketObjNowIndexPos = orginPosition + pos;
	}

	/// <summary>
	/// Both lists must hold at least FrameCount entries, because every index up to FrameCount - 1
	/// is read from them.
	/// </summary>
	public void Init(List<Quaternion> rotations, List<Vector3> distances){
		Rotations = rotations;
		Distances = distances;

		if(rotations != null && rotations.Count > 0){
			orginRotation = rotations[0];
		}

		animPlayStateToZero();
		// Puts the racket back at frame 0's rotation and orginPosition before playback may start.
		ResetPosRotation();
		NormalAction();
		AnimationCtrl.Init();

		hasInit = true;
	}

	/// <summary>
	/// With add_index the frame is applied whole and the index advances. Without it, the pose is
	/// blended toward the next frame and nowIndex stays the same.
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
		
		if(animPlayState == 0){	//动画开始阶段
			//位置等直接播放
			if(add_index){
				Vector3 moveDistance = Distances[nowIndex];
				// Positions accumulate. recketObjNowIndexPos keeps the running sum, so each step
				// is added exactly once.
				RecketObj.transform.localPosition = recketObjNowIndexPos + moveDistance;
				
				recketObjNowIndexPos = RecketObj.transform.localPosition;
			}else{
				Vector3 moveDistance = Distances[nowIndex];
				Vector3 lerpToDestination = Vector3.Lerp(Vector3.zero, moveDistance, lerp_value);	//当当前索引需要插值过渡时，直接瞬移，不需要判断速度
				// The blended position is not stored back, so repeated calls with different
				// lerp_value values do not build on each other.
				RecketObj.transform.localPosition = recketObjNowIndexPos + lerpToDestination;
			}
		}
		
		if(add_index){
			nowIndex++;
		}
		
		AnimationCtrl.Play(getNowProgress(lerp_value));
		
		// After the last frame, playback pauses where the swing ended. The pose is not reset, so
		// the end of the motion stays visible.
		if(nowIndex > FrameCount - 1){	//当索引超过总长度时，停止播放并全部回归原始状态
			animPlayState = 2;
			ResetPosRotation(false);
		}
	}
	
	/// <summary>
	/// Runs after nowIndex has been incremented. Example: FrameCount 100 and nowIndex 49 give 0.5,
	/// and lerp_value 0.5 adds 0.005.
	/// </summary>
	private float getNowProgress(float lerp_value){
		float framePerTime = ((float)nowIndex+1) / (float)FrameCount;
		if(lerp_value == 0){
			return framePerTime;
		}
		return framePerTime + (1f / FrameCount) * lerp_value;
	}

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

	public void GetPraticeData(string data_str){
		JSON jo = new JSON(data_str);
		List<JSON> data = jo.ToList<JSON>("data");
		List<Quaternion> new_rotations = new List<Quaternion>();
		List<Vector3> new_distances = new List<Vector3>();
		
		Quaternion new_q = Quaternion.identity;
		//赋值点坐标
		for(int i = 0; i < data.Count; i++){
			// Each of the seven values is scaled by 0.01 before use.
			float new_q1 = data[i].ToFloat("q1") * 0.01f;
			float new_q2 = data[i].ToFloat("q2") * 0.01f;
			float new_q3 = data[i].ToFloat("q3") * 0.01f;
			float new_q4 = data[i].ToFloat("q4") * 0.01f;
			
			float acc_x = data[i].ToFloat("ax") * 0.01f;
			float acc_y = data[i].ToFloat("ay") * 0.01f;
			float acc_z = data[i].ToFloat("az") * 0.01f;
			
			Vector3 move_distance = new Vector3(acc_x, acc_y, acc_z);
			
			// Unity's constructor order is (x, y, z, w). q1 becomes w, and q2..q4 become x..z.
			new_q = new Quaternion(new_q2, new_q3, new_q4, new_q1);
			new_rotations.Add(new_q);
			new_distances.Add(move_distance);
		}
		//重置Clip数据
		FrameCount = new_rotations.Count;

		StartCoroutine(RacketAnimStart(new_rotations, new_distances));
	}
	/// <summary>
	/// 第一桢为环境准备帧，第二帧开始进行轨迹数据填充
	/// </summary>
	/// <returns>The anim start.</returns>
	IEnumerator RacketAnimStart(List<Quaternion> rotations, List<Vector3> distances){
		// Pose resets happen first. Init runs only after two frame ends, once the scene has taken
		// the reset state.
		InitAllState();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		//初始化场景状态
		Init(rotations, distances);
		//初始化拖尾
		initTrail();
	}
	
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
		// Switches between full speed and 0.2 times full speed.
		if(animSpeed == animOrginSpeed){	//+ -
			animSpeed = animOrginSpeed * 0.2f;
		}else{	// - +
			animSpeed = animOrginSpeed;
		}
	}

	public void NormalAction(){
		if(animSpeed != animOrginSpeed){
			animSpeed = animOrginSpeed;
		}
	}
	
	public void SwitchHand(){
		// Negating the x scale mirrors the hand between left and right.
		Vector3 new_scale = new Vector3(HandObj.transform.localScale.x * -1f, HandObj.transform.localScale.y, HandObj.transform.localScale.z);
		HandObj.transform.localScale = new_scale;
	}
	public void SwitchDirction(){
		// Turns the hand around by half a turn about its up axis.
		HandObj.transform.Rotate(Vector3.up * 180f);
	}

	/// <summary>
	/// Uses the normal of the plane through the first, middle and last swing points. The racket's
	/// parent is then turned about up by the yaw difference between that normal and facing the
	/// camera.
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
			var beforeRotation = DemoMoveObj.transform.rotation.y;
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
	/// Replays all steps on DemoMoveObj2 and collects its world positions. That object ends up
	/// moved by the summed distances.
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

	void initTrail(){
		TrailFixed(false);
		// 这里必须进行重置否则拖尾会是播放上一次的画面
		SimpleTrail.Init();
		//需要先重置在开启否则无法重置产生的特效
		SimpleTrail.Activate();
	}

	void deInitTrail(float _time = 0.1f){
		//停止播放  生成的同时如果错误会和活动中的特效冲突       _time本来计划设置断的数量，后来弃用
		SimpleTrail.PauseSet(false);
	}
	
	/// <summary>
	/// Pausing parents the trail mesh to the racket so it moves with it. Unpausing destroys the
	/// trail, detaches the mesh and zeroes its local pose.
	/// </summary>
	private void TrailFixed(bool _fixed){
		if(TrailObj == null){
			// The mesh object is looked up lazily and cached. While it is null, both branches do
			// nothing.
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
