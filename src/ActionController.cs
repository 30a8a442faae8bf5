/*
 * Plays one stroke animation on PlayerAnimator, picked by type and offset through the PlayAnim
 * message, and keeps a slider, a play/pause button, slow and repeat modes and a weapon trail in
 * step with it. The first time the trail runs after a clip starts, FixedUpdate logs how far
 * PacketPosObj moves each step, and TrailPlayStop turns that log into a saved 100-entry table for
 * the type and offset. GetRealTimeProgress reads the table back so DrawKeyPoint and part play can
 * turn a percent of the path into a clip time between ActionStartPos and ActionEndPos. Part play
 * seeks with the animator stopped, then FixedUpdate advances the clip by hand up to the end point.
 */
using System.Collections;
using System.Collections.Generic;
using FileOpt;
using JSONCustom;
using UnityEngine;

public class ActionController : MonoBehaviour
{
	/// <summary>
	/// Table rows are indexed by type minus this value, so the six rows serve types 3 to 8.
	/// </summary>
	public const int TypeStartPos = 3;
    /// <summary>
    /// Normalized clip time where each action's segment begins; rows and columns line up with
    /// ActionEndPos and AniamtionNameArr, with row = type − TypeStartPos and column = offset.
    /// </summary>
    public static float[][] ActionStartPos = new float[][]{
        new float[]{	0.150f,	0.114f},
        new float[]{	0.310f,	0.300f,	0.230f},
        new float[]{	0.423f,	0.313f,	0.420f,	0.396f,	0.208f},
        new float[]{	0.251f,	0.250f},
        new float[]{	0.300f,	0.431f,	0.370f,	0.330f,	0.334f,	0.333f,	0.370f,	0.300f,	0.399f	,0.250f},
        new float[]{	0.503f,	0.300f,	0.240f,	0.310f,	0.305f},
    };

    /// <summary>
    /// Paired with ActionStartPos: a fraction p maps to start + (end − start) × p, e.g. type 3
    /// offset 0 at 50% gives 0.150 + 0.240 × 0.5 = 0.270.
    /// </summary>
    public static float[][] ActionEndPos = new float[][]{                              // 动作结束位置
        new float[]{	0.390f,	0.375f},
        new float[]{	0.490f,	0.475f,	0.415f},
        new float[]{	0.545f,	0.450f,	0.520f,	0.476f,	0.290f},
        new float[]{	0.375f,	0.400f},
        new float[]{	0.650f,	0.630f,	0.540f,	0.546f,	0.533f,	0.533f,	0.748f,	0.506f,	0.583f,	0.550f},
        new float[]{	0.673f,	0.390f,	0.336f,	0.420f,	0.535f},
    };
    /// <summary>
    /// Animator state names for each type and offset; each must match a state on PlayerAnimator's
    /// base layer, because FixedUpdate and PauseSet test it with IsName.
    /// </summary>
    public static string[][] AniamtionNameArr = new string[][] {
        new string[] { "Zcuoqiu","Fcuoqiu"},
        new string[] { "zhengshoutiao", "fanshoutiao", "Ztiaoqiuzuo" },
        new string[] { "zhengshouchou","fanshouchou","kuaidapingchou","Fchouqiu","Fpingchou"},
        new string[] { "Fdangqiu", "Zdangqiu" },
        new string[] { "gaoyuan", "gaoyuan_tou", "gaoyuanduanfali", "fanshougaoyuan", "fanshouganyuan30", "fanshougaoyuan60", "gaoyuanyoujiqiu", "gaoyuanyoushou", "gaoyuanyoupian60","Fgaoyuanzhuanshen"},
        new string[] { "Ffaqiu", "Ftuiqiu", "Zdiansha", "Ztuiqiu", "Zfaqiu" },
    };

	public Xft.XWeaponTrail SimpleTrail;
	public ActionControllerSimple DemoPlayer;
	public ActionControllerFixPos GetDataPlayer;
	public GameObject PacketPosObj;
    public Animator PlayerAnimator;
	public UISlider Slider;
	public PlayPauseBtn PlayPausebtn;
    public PlayerRotate PlayerRotateSet;
	private GameObject TrailObj;
	/// <summary>
	/// Slow mode runs at half this speed, and a pause sets the animator speed to zero.
	/// </summary>
	public static int AnimationNormalSpeed = 1;

	private Vector3 rotateAngle = new Vector3(0,30,0);

    string nowAnimationName = string.Empty;
    float nowAnimationTime = 0.1f;

    /// <summary>
    /// Part-play position, per-FixedUpdate step and stopping point, all in normalized clip time.
    /// </summary>
    private bool partPlaying = false;
    private float partPlayFixedUpdateAddTime = 0f;
    private float partPlayStartPos = 0f;
    private float partPlayEndPos = 0f;

    private bool pausing = false;
    private bool repeating = false;
    private bool slowing = false;
    private bool hasGotAnimation = false;

    /// <summary>
    /// Set during the first trail run after Init; each FixedUpdate then appends the distance
    /// PacketPosObj moved since lastPathPos.
    /// </summary>
    private bool recordingPathData = false;
    private List<float> progressDisArray = new List<float>();
    private Vector3 lastPathPos = Vector3.zero;

    /// <summary>
    /// PacketPosObj position in this object's local space, captured by HighestPointGet and passed
    /// on by Draw2DAngel.
    /// </summary>
    private Vector3 HighestPoint = Vector3.zero;

    void Awake()
    {
        SimpleTrail.Init();
        PlayerAnimator.speed = AnimationNormalSpeed;
        DemoPlayer.PlayerAnimator.speed= AnimationNormalSpeed;
        GetDataPlayer.PlayerAnimator.speed = AnimationNormalSpeed;

        // Registers the seven handlers that OnDestroy removes again, with matching signatures.
        Messenger.AddListener<int, int>("PlayAnim", PlayAnim);
        Messenger.AddListener("PlayDemoAction", PlayDemoAction);
        Messenger.AddListener<int>("Draw2DAngel", Draw2DAngel);
        Messenger.AddListener<int,int>("DrawKeyPoint", DrawKeyPoint);
        Messenger.AddListener<int,int>("PartPlay", PartPlay);
        Messenger.AddListener("SlowSet", SlowSet);
        Messenger.AddListener("RepeatSet", RepeatSet);
    }

	void Start()
	{
		// Clears the trail that Awake initialized, so nothing is drawn before a clip is chosen.
		SimpleTrail.DestroyTrail();
	}

    void OnDestroy(){
        // Any exception from unregistering is swallowed, so teardown carries on.
        try
        {
            Messenger.RemoveListener<int, int>("PlayAnim", PlayAnim);
            Messenger.RemoveListener("PlayDemoAction", PlayDemoAction);
            Messenger.RemoveListener<int>("Draw2DAngel", Draw2DAngel);
            Messenger.RemoveListener<int,int>("DrawKeyPoint", DrawKeyPoint);
            Messenger.RemoveListener<int,int>("PartPlay", PartPlay);

            Messenger.RemoveListener("SlowSet", SlowSet);
            Messenger.RemoveListener("RepeatSet", RepeatSet);
        }
        catch { }
    }

    /// <summary>
    /// Type and offset from the last PlayAnim request; they select the table entries and name the
    /// saved progress file.
    /// </summary>
    int nowType = 0;
    int nowOffset = 0;
    /// <summary>
    /// Turns the per-step distances into 100 samples: for k% of the total path it finds the step
    /// where that length is reached and returns the position, interpolated within that step, as a
    /// fraction of the step count. With distances [1,3] (total 4), 50% is length 2, reached a third
    /// of the way into step 1, giving (1 + 1/3) / 2 ≈ 0.667. Nothing is written when no distances
    /// were logged.
    /// </summary>
    void RecordActionData()
    {
        string _data = string.Empty;

        List<float> path_progress = new List<float>();
        float total_distance=0f;
        if (progressDisArray.Count == 0)
        {
            // 未录制数据
            return;
        }
        for(int i=0;i<progressDisArray.Count;i++){
            total_distance +=  progressDisArray[i];
        }
        for (int k = 1; k <= 100; k++)
        {
            float progress = k * 0.01f;
            float pathProgress = 0f;
            // 动作的0~100%中每1%的路径长度
            float pathLen = total_distance * progress;

            int pathIndex = 0;

            float frontPathLen = 0f;
            for (int i = 0; i < progressDisArray.Count; i++)
            {

                // Steps with no movement are skipped, so they never divide by zero; if every step
                // is zero, all samples stay 0.
                if (progressDisArray[i] == 0f)
                {
                    continue;
                }
                pathIndex = i;
                if (frontPathLen + progressDisArray[i] >= pathLen)
                {
                    if (i == 0)
                    {
                        pathProgress = (pathLen / progressDisArray[i])/ progressDisArray.Count;
                    }
                    else
                    {
                        pathProgress = (i + (pathLen - frontPathLen) / progressDisArray[i])/ progressDisArray.Count;
                    }
                    break;
                }
                else
                {
                    frontPathLen += progressDisArray[i];
                }
            }
            path_progress.Add(pathProgress);
        }
       

        JSON json = new JSONCustom.JSON();
        json["data"] = path_progress;
        _data = json.serialized;
        // Saved as JSON holding a single data list, one file per type and offset.
        S_FileOpt.WriteFile(nowType + "_" + nowOffset + ".bytes", _data, true, false);
    }
    /// <summary>
    /// Loads the stored table for a type and offset, then returns the entry for a percent from 0 to
    /// 100.
    /// </summary>
    public static float GetRealTimeProgress(int _progress, int _type, int _offset)
    {
        string _data = S_FileOpt.ReadFile(_type + "_" + _offset);
        Debug.Log(_type +"  "+ _offset+" _data:" + _data);
        JSON json = new JSONCustom.JSON(_data);

        // Entry n holds the value for (n+1)%, so 0% is the start; an index past the list returns 1.
        List<float> path_progress = json.ToList<float>("data");
        if (path_progress.Count >= _progress)
        {

            return _progress == 0 ? 0 : path_progress[_progress - 1];
        }
        else
        {
            return 1;
        }
    }

    void FixedUpdate()
    {
        // While the chosen clip is the current state and playback is not paused, the slider
        // follows its progress and path logging runs.
        if (PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsName(nowAnimationName))
        {
            if (!pausing )
            {
                Slider.value = this.getNowProgress();
                if (recordingPathData)
                {
                    // Distance the tracked object covered during this physics step.
                    progressDisArray.Add(Vector3.Distance(PacketPosObj.transform.position, lastPathPos));
                    lastPathPos = PacketPosObj.transform.position;
                }
                
            }

        }
        else if (Slider.value != 0f)
        {
            // Reached once the animator has left the chosen clip; the button shows paused and the
            // slider resets, but the animator speed is left as it is.
            PlayPausebtn.SetState(true);
            pausing = true;
            Slider.value = 0f;

        }

        // During part play the animator speed is zero, so the clip is advanced here by seeking.
        // With a 2 s clip and a 0.02 s fixed step, each pass adds 0.01, which matches normal
        // speed.
        if (partPlaying)
        {

            partPlayStartPos += partPlayFixedUpdateAddTime;
            
            float _one_time_add = partPlayStartPos;

            // At or past the end, the time is clamped, part play ends and playback pauses with the
            // trail paused. A start later than the end stops on the first pass.
            if (_one_time_add >= partPlayEndPos)
            {
                _one_time_add = partPlayEndPos;
                partPlaying = false;
                gamePause(true, true);
            }
            PlayerAnimator.Play(nowAnimationName, -1, _one_time_add);
        }
    }
	/// <summary>
	/// 动画播放状态的初始化。
	/// </summary>
	public void Init()
	{
		// Resets playback for a new clip; clearing progressDisArray lets the next trail run log
		// the path again.
		partPlaying = false;
		progressDisArray.Clear();
		Slider.value = 0f;
		pausing = false;
		PlayPausebtn.SetState(false);
		PlayerAnimator.speed = AnimationNormalSpeed;

        // SlowSet flips the flag, so this always leaves slow mode off and the speed normal.
        if (slowing)
        {
            SlowSet();
        }
	}

	/// <summary>
	/// Called when [scroll bar move].
	/// </summary>
	/// <param name="_value">滚动条位置.</param>
    public void OnScrollBarMove(float _value,bool hide_trail=true)
    {
        // Ignored until PlayAnim has chosen a clip; otherwise it seeks to the given normalized
        // time and leaves the player paused with the trail unpaused.
        if (!hasGotAnimation)
        {
            return;
        }
        if (hide_trail)
        {
            // Destroys the current trail and detaches its object, and gamePause below then
            // reattaches it under the animator.
            this.TrailFixed(false);
        }
        gamePause(true, false);

        PlayerAnimator.Play(nowAnimationName, -1, _value);

    }



    // 慢速播放开关
    public void SlowSet()
    {
        // While paused the speed stays 0, and gamePause applies the slow setting when playback
        // resumes.
        slowing = !slowing;
        if (slowing)
        {
            if (!pausing)
            {
                PlayerAnimator.speed = AnimationNormalSpeed * 0.5f;
            }
        }
        else
        {
            if (!pausing)
            {
                PlayerAnimator.speed = AnimationNormalSpeed;
            }
        }
    }
    // 重复播放开关
    public void RepeatSet()
    {
        repeating = !repeating;
        PlayerAnimator.SetBool("Repeat", repeating);
        Debug.Log("nowAnimationName" + nowAnimationName + " pausing" + pausing);
        // Toggling repeat while paused also resumes playback through PauseSet.
        if (pausing)
        {
            Debug.Log("1");
            this.PauseSet();
        }
    }

	/// <summary>
	/// 游戏暂停或播放用，还有残影的设置
	/// </summary>
	/// <param name="_pause">If set to <c>true</c> [pause].</param>
    private void gamePause(bool _pause,bool trail_pause=true)
	{
		// Button, flag, trail attachment and trail pause change together; trail_pause = false lets
		// scrubbing and part play freeze the player while the trail keeps going.
		PlayPausebtn.SetState(_pause);
		pausing = _pause;
		TrailFixed(_pause);
		//重置残影的各种状态
        this.SimpleTrail.PauseSet(trail_pause);
		if (_pause)
		{
			PlayerAnimator.speed = 0;
		}
		else
		{
            // 慢速播放
            if(slowing){
                PlayerAnimator.speed = AnimationNormalSpeed * 0.5f;
            }else{
                PlayerAnimator.speed = AnimationNormalSpeed;
            }

		}
	}

	/// <summary>
	/// 点击暂停与播放按钮时调用，控制游戏中的播放状态
	/// </summary>
    public void PauseSet()
	{
        if (!hasGotAnimation)
        {
            return;
        }
        // If the animator has left the clip, the clip restarts from its beginning before the pause
        // state flips.
        if (!PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsName(nowAnimationName))
        {
            PlayerAnimator.Play(nowAnimationName);
        }
        gamePause(!pausing);

		
	}

	/// <summary>
	/// Plaies the animation.
	/// </summary>
	/// <param name="_type">动作类型.</param>
	/// <param name="_offset">Offset,同一类型动作中的偏移.</param>
    public void PlayAnim(int _type, int _offset)
	{
        // Stopping by string name matches how PartPlay starts the coroutine; partPlaying itself is
        // cleared later by Init.
        StopCoroutine("partPlay");
        GetDataPlayer.ClearDrawThings();
        DemoPlayer.ResetAnimationName();
        DemoPlayer.DeInitTrail(0.1f);
        nowType = _type;
        nowOffset = _offset;
        nowAnimationTime = -1;
       
        // The name is looked up before the switch below checks the type.
        string curAnimName = AniamtionNameArr[_type-TypeStartPos][_offset];
       
		
			// Sets the demo player's variant: offset 0 in every case except type 7 offsets 3 to 5,
			// which use 3. Any type outside 3–8 returns here without playing, although nowType and
			// nowOffset are already updated.
			switch (_type)
			{
					case 3:
                        DemoPlayer.SetPlayTypeOffset(_type, 0);
						break;
					case 4:
                        DemoPlayer.SetPlayTypeOffset(_type, 0);
						break;
					case 5:
                        DemoPlayer.SetPlayTypeOffset(_type, 0);
						break;
					case 6:
                        DemoPlayer.SetPlayTypeOffset(_type, 0);
						break;
					case 7:
						switch (_offset)
						{
							case 0:
							case 1:
							case 2:
							case 6:
							case 7:
							case 8:
                                DemoPlayer.SetPlayTypeOffset(_type, 0);
								break;
							case 3:
							case 4:
							case 5:
                                DemoPlayer.SetPlayTypeOffset(_type, 3);
								break;

							default:
                                DemoPlayer.SetPlayTypeOffset(_type, 0);
								break;
						}
						break;
					case 8:
                        DemoPlayer.SetPlayTypeOffset(_type, 0);
						break;
					default:
						return;
			}


            // Unpausing restores the animator speed before Play starts the clip at time 0; Init
            // then resets the slider, the path log and slow mode.
            gamePause(false,true);
            hasGotAnimation = true;

            nowAnimationName = curAnimName;
            PlayerAnimator.Play(curAnimName,-1,0);
            this.Init();
	}

	private float getNowProgress()
	{
        // normalizedTime counts completed loops in its integer part, so 2.3 becomes 0.3 and the
        // slider stays within 0 to 1.
        float _normal = PlayerAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
        return _normal % 1;
	}

	//若是暂停，修正一下残影的挂点
	void TrailFixed(bool _fixed)
	{
		// Only acts once TrailObj has been taken from SimpleTrail.mMeshObj. When pausing, the
		// trail object is parented under the animator; when resuming, the trail is destroyed and
		// its object moved to the scene root at the origin, then unpaused.
		if (_fixed)
		{
			if (TrailObj != null)
			{
				TrailObj.transform.parent = PlayerAnimator.transform;
			}
		}
		else
		{
			if (TrailObj != null)
			{
				SimpleTrail.DestroyTrail();
				//残影节点不销毁，只是隔离开
				
					TrailObj.transform.parent = null;
					TrailObj.transform.localPosition = Vector3.zero;
					TrailObj.transform.localRotation = Quaternion.identity;
				
                    SimpleTrail.PauseSet(false);
				
			}
		}
	}

	
	//以下函数都与残影相关，在残影状态改变时调用
	public void TrailPlayStart()
	{
        // Logging starts only when nothing has been logged since the last Init, so each chosen
        // clip is measured once.
        if(progressDisArray.Count == 0)
        {
            lastPathPos = PacketPosObj.transform.position;
            recordingPathData = true;
        }
        // During part play the existing trail is kept rather than re-created.
        if (partPlaying)
        {
            return;
        }
        this.initTrail();
	    if (TrailObj == null)
	    {
            TrailObj = SimpleTrail.mMeshObj; 
	    }
	}

	public void TrailPlayStop()
	{
        // Saving comes before the part-play check, so a run measured during part play is still
        // written.
        if (recordingPathData)
        {
            recordingPathData = false;
            RecordActionData();
        }
        if (partPlaying)
        {
            return;
        }
        if (TrailObj == null)
	    {
            TrailObj = SimpleTrail.mMeshObj; 
	    }
		// Without repeat the clip pauses when the trail stops; with repeat the trail fades out
		// over 0.2 s and the animation carries on.
		if (!repeating)
		{
            this.gamePause(true,true);
		}
        else
        {
            this.deInitTrail(0.2f);
        }
	}

    public void HighestPointGet()
    {
        HighestPoint = base.transform.InverseTransformPoint(PacketPosObj.transform.position);
    }
	void initTrail()
	{
		SimpleTrail.Init();
        SimpleTrail.Activate();
	}

    void deInitTrail(float _time=0.1f)
	{
        SimpleTrail.StopSmoothly(_time);
	}

    void playerCanRotate()
    {
        PlayerRotateSet.SetCanRotate(true);
    }

    public void SetPlayPos(int progress100)
    {
        // Maps a 0–100 percent linearly onto the action span, without the saved path table, then
        // seeks there; percents outside that range are ignored.
        float per = progress100 * 0.01f;
        if (per > 1 || per < 0)
        {
            return;
        }


        // nowType starts at 0, so this returns until PlayAnim has set a type.
        if(nowType<TypeStartPos){
            return ;
        }
        
        SimpleTrail.PauseSet(false);

        
        float startPos = ActionStartPos[nowType-TypeStartPos][nowOffset];
        float endPos = ActionEndPos[nowType-TypeStartPos][nowOffset];
        // 转化进度比例

        float newValue = startPos + (endPos - startPos) * per;

        Slider.value =newValue;

        this.OnScrollBarMove(newValue,true);
        
    }

    public void PartPlay(int _start100,int _end100)
    {
        // Rejects calls made before a clip is chosen and percents outside 0–100. The values go
        // into fields because the coroutine is started by name without arguments.
        if (!hasGotAnimation)
        {
            return;
            
        }
        if(_start100>100||_end100>100||_start100<0||_end100<0){
            return;
        }
        partStart = _start100;
        partEnd = _end100;
        SimpleTrail.PauseSet(false);

        StartCoroutine("partPlay");
        
    }
    int partStart = 0;
    int partEnd = 0;

    IEnumerator partPlay()
    {
        float _start = partStart*0.01f;
        float _end = partEnd*0.01f ;

        // Percents pass through the saved path table first and then into the action span, so equal
        // percent steps cover equal path length.
        _start = GetRealTimeProgress(partStart,nowType,nowOffset);
        _end = GetRealTimeProgress(partEnd,nowType,nowOffset);

        float action_start = ActionStartPos[nowType-TypeStartPos][nowOffset];
        float action_end = ActionEndPos[nowType-TypeStartPos][nowOffset];
        
        float start_value = action_start + (action_end - action_start) * _start ;
        float end_value = action_start + (action_end - action_start) * _end ;
        
        partPlayStartPos = start_value;
        partPlayEndPos = end_value;

        Slider.value = start_value;

        OnScrollBarMove( start_value,true);
        // The short wait lets the animator apply the seek, so the state info read next describes
        // the chosen clip.
        yield return new WaitForSeconds(0.1f);
        float _len = PlayerAnimator.GetCurrentAnimatorStateInfo(0).length;
        // Freezes the animator and restarts the trail; from here FixedUpdate advances the clip one
        // fixed step per pass.
        gamePause(true, false);
        this.TrailPlayStart();
        if(_len!=0){
        partPlayFixedUpdateAddTime = Time.fixedDeltaTime / _len;
        }else{
            // A zero clip length would divide by zero, so the raw fixed step is used instead.
            partPlayFixedUpdateAddTime = Time.fixedDeltaTime ;
        }
        partPlaying = true;
        // end - start 的比值为： (current - start）/len
    }


    public void PlayDemoAction()
    {
        DemoPlayer.PlayAnim();
    }
    public void DrawKeyPoint(int progress100,int _type)
    {
        // Ignores percents outside 0–100 and any call made before a type is set.
        if (progress100 > 100||progress100<0)
        {
            return;
        }
        if (nowType<TypeStartPos)
        {
            return;
        }
        
        float per = GetRealTimeProgress(progress100, nowType, nowOffset);
        float startPos = ActionStartPos[nowType-TypeStartPos][nowOffset];
        float endPos = ActionEndPos[nowType-TypeStartPos][nowOffset];

        float newValue = startPos + (endPos - startPos) * per;

        // Marker types 0 and 1 are drawn by GetDataPlayer at the mapped clip time; higher types go
        // to DemoPlayer with the raw percent.
        if (_type < 2)
        {
            GetDataPlayer.DrawKeyPoint(newValue, nowType, nowOffset, _type);
        }
        else
        {
            DemoPlayer.DrawKeyPoint(progress100, _type);
        }
    }

    // 2D画面下多余的角度显示，用于最高点时手的角度。
    public void Draw2DAngel(int _angel)
    {
        // Needs clips on both this player and the demo player. The angle uses this player's stored
        // HighestPoint and the demo player's hand and highest points.
        if (!hasGotAnimation || !DemoPlayer.HasGotAnimation())
        {
            return;
        }
        GetDataPlayer.DrawAngel(HighestPoint, DemoPlayer.HighestHandPoint, DemoPlayer.HighestPoint, _angel);
    }

    string testGUIRange1 = string.Empty;
    string testGUIRange2 = string.Empty;

    string[] testGUIHitPoint = new string[4]{string.Empty,string.Empty,string.Empty,string.Empty};

    Vector2 scrollOffset = Vector2.zero;
  

    private void SetAppLanguage(int _language)
    {

    }

}
