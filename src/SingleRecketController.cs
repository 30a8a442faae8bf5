/*
 * Replays one recorded racket swing from sensor samples. A JSON string arrives through the
 * "GetPraticeData" message, or from MsgReceiver.PraticeData at Start. Each sample gives a
 * rotation, an acceleration and a speed. A coroutine then resets the transforms and waits two
 * frame ends. It integrates the accelerations into a head path, records a start and end point per
 * sample, and rebuilds the trail; only then does hasInit turn on. After that, FixedUpdate steps
 * through the samples at the chosen speed and CustomDragPlay jumps to any fractional position.
 * Other messages switch slow motion, hand mirroring, key point markers, the hit point tip and
 * angle markings.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JSONCustom;
using Xft;
using Vectrosity;

public class SingleRecketController : MonoBehaviour
{
    public XWeaponTrail SimpleTrail;
    /// <summary>
    /// The trail's mesh object, read lazily from SimpleTrail.mMeshObj in TrailFixed; it is parented
    /// under RecketObj while paused and detached again on resume.
    /// </summary>
    GameObject TrailObj;

    public GameObject RecketObj;                            //拍子感应组件
    public GameObject DemoMoveObj;
    public GameObject RecketDemoMoveObj;                    //演示拍子模拟惯性方向的感应组件
    public GameObject RecketDemoMoveEndObj;
    public GameObject KeyPointObj;                          //关键点
    public GameObject KeyPintStartPos;                      //关键点起始位置
    public GameObject KeyPointEndPos;                       //关键点结束位置

    public GameObject HitPointTip;
    public GameObject HitPointTip2;

    public Transform AngelTextTrans;

    public Material LineMaterial;
    
    public bool ShowKeyPoints = false;
    /// <summary>
    /// Pool of marker objects reused across replays; ClearKeyPoint only deactivates them, and
    /// allKeyPointsNowIndex is the next pooled slot to use.
    /// </summary>
    List<GameObject> AllKeyPoints;
    int allKeyPointsNowIndex = 0;

    public AnimationController AnimationCtrl;    //动画控制器

    public GameObject HandObj;

    public TextMesh InfoSpeedText;
    public TextMesh InfoAngleText;

    public GameObject direction;            //  方向的物体
    private LineRenderer dirLineRenderer;
    private LineRenderer leftLineRenderer;
    private LineRenderer rightLineRenderer;

    public GameObject endPoint;
    /// <summary>
    /// Time accumulated by FixedUpdate that has not yet been turned into played samples.
    /// </summary>
    float fixedUpdateWaitTime = 0;
    private List<Quaternion> Rotations;                     //拍子传感器旋转数据
    private List<Vector3> Accelerations;                    //加速度矢量
    private List<Vector3> AllMovePoints;                    //拍头轨迹点（注意点的个数等于四元数个数）
    /// <summary>
    /// One entry per sample. It equals the posed position of RecketDemoMoveObj; together with
    /// AllMoveEndPoints it gives the per-sample segment used for the angle text, arrow and hit tip.
    /// </summary>
    private List<Vector3> AllMoveStartPoints;               //拍头轨迹点
    private List<Vector3> AllMoveEndPoints;                 //拍头轨迹点
    /// <summary>
    /// Stays false from the start of parsing until the coroutine finishes, so FixedUpdate and
    /// CustomDragPlay do nothing while the lists are rebuilt.
    /// </summary>
    bool hasInit = false;
    /// <summary>
    /// Captured in Awake before any data moves the racket; every reset returns RecketObj here.
    /// </summary>
    Vector3 orginPosition;
    Quaternion orginRotation;

    private int nowIndex = 0;
    float animOrginSpeed = 1f;
    /// <summary>
    /// Playback multiplier: 1 for normal, 0.2 while slow motion is on; 0 would stop FixedUpdate.
    /// </summary>
    float animSpeed = 1f;
    bool showSpeedInfo = true;

    int animPlayState = 0;                                  //动画播放的状态   0：播放中  1：暂停中  2：播放结束了
    public float WaitTimePerAction = 1f;
    /// <summary>
    /// Seconds per sample, used both as the playback clock and as the time step dt in
    /// GetAllMovePoint's integration.
    /// </summary>
    float aimClipTime = 0.01f;
    /// <summary>
    /// Added once per FixedUpdate call as a fixed amount, rather than read from the engine's step
    /// length.
    /// </summary>
    float fixedUpdateTime = 0.01f;
    /// <summary>
    /// Cumulative head path length per sample, normalised to 0..1 and handed to the trail.
    /// </summary>
    List<float> IndexPercent;
    List<Vector3> keyPointRealPoses = new List<Vector3>();
    public GameObject Mesh;

    /// <summary>
    /// Markers are kept at least two radii (0.1) away from earlier markers.
    /// </summary>
    float ballRaidus = 0.05f;
    /// <summary>
    /// Static, so every instance shares it. It holds 100 until data arrives and is then the sample
    /// count of the last data parsed.
    /// </summary>
    static int FrameCount = 100;

    Vector3 hidePosition = new Vector3(-1000f,-1000f,1000f);
    /// <summary>
    /// These three lists grow together, one entry per angle marking, and HideHeightestPointAngel
    /// indexes all three by the text list's count.
    /// </summary>
    List<VectorLine> HeightPointAngelLine = new List<VectorLine>();
    List<VectorLine> HeightPointVerticalLine = new List<VectorLine>();
    List<GameObject> HeightPointAngleText = new List<GameObject>();
    /// <summary>
    /// One speed per sample, filled in GetPraticeData and read by index during playback and marker
    /// creation.
    /// </summary>
    List<float> Speeds;

    void Awake()
    {
        // Taken before any handler runs, so the origin is the racket's scene position.
        orginPosition = RecketObj.transform.position;

        // Each registration here must be matched by a RemoveListener with the same name and
        // handler type in OnDestroy.
        Messenger.AddListener<string>("GetPraticeData", GetPraticeData);
        Messenger.AddListener<string>("SetTrailSpeedColor", SetTrailSpeedColor);
        Messenger.AddListener<int>("SetTrailMaxSpeed", SetTrailMaxSpeed);

        Messenger.AddListener("SwitchHand", SwitchHand);
        Messenger.AddListener("SwitchDirction", SwitchDirction);
        Messenger.AddListener("SingleReceketSlowAction", SingleReceketSlowAction);
        Messenger.AddListener<bool>("SingleSetShowKeyPoints", SingleSetShowKeyPoints);

        Messenger.AddListener<int>("SingleShowHeightestPointAngel", ShowHeightestPointAngel);
        Messenger.AddListener<int>("ShowHitPoint", ShowHitPoint);
        Messenger.AddListener<bool>("ShowHideHitPoint", ShowHideHitPointTip); 
        
        // Created in Awake because Start may call GetPraticeData, which calls ClearKeyPoint on
        // this list.
        AllKeyPoints = new List<GameObject>();
    }

    void Start()
    {
        // Data that arrived before this object existed is picked up from MsgReceiver.PraticeData.
        if (MsgReceiver.PraticeData != string.Empty)
        {
            GetPraticeData(MsgReceiver.PraticeData);
        }
        
        // The arrow is three line renderers: the shaft on direction and the two head strokes on
        // its first two children, so child order matters. They are only used after the coroutine
        // sets hasInit, which is later than this.
        dirLineRenderer = direction.GetComponent<LineRenderer>();
        leftLineRenderer = direction.transform.GetChild(0).GetComponent<LineRenderer>();
        rightLineRenderer = direction.transform.GetChild(1).GetComponent<LineRenderer>();
    }

    private void OnDestroy()
    {
        //去除消息监听
        try
        {
            // Any exception thrown while removing a listener is swallowed by the empty catch.
            Messenger.RemoveListener<string>("GetPraticeData", GetPraticeData);
            Messenger.RemoveListener<string>("SetTrailSpeedColor", SetTrailSpeedColor);
            Messenger.RemoveListener<int>("SetTrailMaxSpeed", SetTrailMaxSpeed);

            Messenger.RemoveListener("SwitchHand", SwitchHand);
            Messenger.RemoveListener("SwitchDirction", SwitchDirction);
            Messenger.RemoveListener("SingleReceketSlowAction", SingleReceketSlowAction);
            Messenger.RemoveListener<bool>("SingleSetShowKeyPoints", SingleSetShowKeyPoints);

            Messenger.RemoveListener<int>("SingleShowHeightestPointAngel", ShowHeightestPointAngel);
            Messenger.RemoveListener<int>("ShowHitPoint", ShowHitPoint);
            Messenger.RemoveListener<bool>("ShowHideHitPoint", ShowHideHitPointTip); 
        }
        catch
        {
        }
    }

    void FixedUpdate()
    {       
        // Playback stops when it has finished (state 2), is not loaded, is paused on the
        // controller, or has passed the last sample.
        if (animPlayState == 2 || !hasInit || !AnimationCtrl.IsPlaying || nowIndex > FrameCount-1)
        {
            return;
        }
        // Avoids dividing by zero in the next step.
        if(animSpeed == 0)
        {
            return;
        }
        fixedUpdateWaitTime = fixedUpdateWaitTime + fixedUpdateTime;
        float animRealTime = aimClipTime / animSpeed;     //0.01/1  或  0.01/2 = 0.005  animSpeed为1倍速或者2倍速
        float frameCount = 0; 
        if (animRealTime != 0)
        {
            frameCount = fixedUpdateWaitTime / animRealTime;            //需要播放的固定时间后要继续播放的帧数
        }        
        // Example: at speed 1 each call adds 0.01 and animRealTime is 0.01, so one sample is
        // played per call; in slow motion animRealTime is 0.05, so a sample plays only about every
        // fifth call.
        int animPlayCount = Mathf.FloorToInt(frameCount);
        int frame = 0;
        for (frame = 0; frame < animPlayCount && nowIndex < FrameCount && animPlayState != 2; frame++)
        {  
            playAnim(true);  
        }
        // Only the time of samples actually played is removed, so the remainder carries over to
        // the next call.
        fixedUpdateWaitTime = fixedUpdateWaitTime - (frame * animRealTime);
    }

    //自定义的拖动播放动画,根据给的值（0-1）来播放
    public void CustomDragPlay(float _progress)
    {
        if (!hasInit)
        {
            return;
        }

        // A paused trail is frozen under the racket, so it is rebuilt before scrubbing.
        if (SimpleTrail.isPausing)
        {
            initTrail();
        }
        // Resetting the state lets a finished replay be scrubbed and posed again. Unlike playAnim,
        // this neither advances nowIndex nor reports progress to AnimationCtrl.
        animPlayStateToZero();
        
        float framePlayCount = (FrameCount - 1) * _progress;    //根据输入的播放进度得到要播放的帧
        // Example with 100 samples: progress 0.305 gives 99 × 0.305 = 30.195, so sample 30 with
        // lerp 0.195; progress 1 gives exactly sample 99.
        nowIndex = Mathf.FloorToInt(framePlayCount);
        float lerpValue = framePlayCount - nowIndex;            //得到要播放的帧里面的具体的值（比如要播放第30.5帧,则实际播放第30帧，再继续插值50%的值）
        GetRotationByIndex(lerpValue);
        getPositionByIndex(lerpValue);
        getSpeedAngleInfo(lerpValue);
    }

    //得到当前速度信息
    void getSpeedAngleInfo(float _lerp)
    {
        if (showSpeedInfo)
        {
            // The same three cases as the pose methods: an exact sample shows its raw speed, a
            // fraction interpolates toward the next sample, and the last sample has no next one.
            if (_lerp == 0)
            {
                InfoSpeedText.text = "速度:" + Speeds[nowIndex];
            }
            else if (nowIndex < FrameCount - 1)
            {
                InfoSpeedText.text = "速度:" + Mathf.Lerp(Speeds[nowIndex], Speeds[nowIndex + 1], _lerp);
            }
            else
            {
                InfoSpeedText.text = "速度:" + Speeds[nowIndex];
            }
            // The arrow needs the next sample's end point. It runs from endPoint to that point,
            // extended 0.1 units past it. The head strokes start there and add the back vector
            // rotated by +45° and −45° about the world z axis.
            if(nowIndex < FrameCount - 1)
            {
                InfoAngleText.text = "角度:" + getNowAngle(AllMoveEndPoints[nowIndex] - AllMoveStartPoints[nowIndex]);
                dirLineRenderer.SetPosition(0, endPoint.transform.position);
                dirLineRenderer.SetPosition(1, AllMoveEndPoints[nowIndex+1] + (AllMoveEndPoints[nowIndex +1] - endPoint.transform.position).normalized * 0.1f);
                leftLineRenderer.SetPosition(0, AllMoveEndPoints[nowIndex +1] + (AllMoveEndPoints[nowIndex +1] - endPoint.transform.position).normalized * 0.1f);
                leftLineRenderer.SetPosition(1, AllMoveEndPoints[nowIndex+1] + (AllMoveEndPoints[nowIndex + 1] - endPoint.transform.position).normalized * 0.1f + Quaternion.Euler(0, 0, 45) * (endPoint.transform.position - AllMoveEndPoints[nowIndex + 1]));
                rightLineRenderer.SetPosition(0, AllMoveEndPoints[nowIndex + 1] + (AllMoveEndPoints[nowIndex + 1] - endPoint.transform.position).normalized * 0.1f);
                rightLineRenderer.SetPosition(1, AllMoveEndPoints[nowIndex + 1] + (AllMoveEndPoints[nowIndex + 1] - endPoint.transform.position).normalized * 0.1f + Quaternion.Euler(0, 0, -45) * (endPoint.transform.position - AllMoveEndPoints[nowIndex + 1]));
            }
            else
            {
                InfoAngleText.text = "角度:" + getNowAngle(AllMoveEndPoints[nowIndex] - AllMoveStartPoints[nowIndex]);
            }
        }        
    }

    //得到当前速度的角度
    float getNowAngle(Vector3 speed_dir)
    {
        return Tools.AngleVectorPlane(speed_dir, Vector3.up);
    }

    void GetRotationByIndex(float _lerp)
    {
        // Quaternion.Lerp blends toward the next sample only when a fraction is given and a next
        // sample exists.
        if (_lerp == 0)
        {
            RecketObj.transform.localRotation = Rotations[nowIndex];
        }
        else if (nowIndex < FrameCount - 1)
        {
            RecketObj.transform.localRotation = Quaternion.Lerp(Rotations[nowIndex], Rotations[nowIndex + 1], _lerp);
        }
        else
        {
            RecketObj.transform.localRotation = Rotations[nowIndex];
        }
    }

    void getPositionByIndex(float _lerp)
    {
        // Only exact samples update the trail's progress; interpolated positions move the racket
        // but leave the trail where it was.
        if(_lerp == 0)
        {
            RecketObj.transform.position = AllMovePoints[nowIndex];
            SimpleTrail.SetNowPercent(IndexPercent[nowIndex],nowIndex);
        }
        else if (nowIndex == FrameCount - 1)
        {
            RecketObj.transform.position = AllMovePoints[nowIndex];
        }
        else
        {
            RecketObj.transform.position = Vector3.Lerp(AllMovePoints[nowIndex], AllMovePoints[nowIndex + 1], _lerp);
        }
    }

    public void Init(List<Quaternion> rotations, List<Vector3> accelerations)
    {
        // The lists are stored by reference, not copied. With an empty list, orginRotation keeps
        // its earlier value.
        Rotations = rotations;
        Accelerations = accelerations;
        if (rotations != null && rotations.Count > 0)
        {
            orginRotation = rotations[0];
        }

        // Leaves the state at 0, index and accumulator at 0, the racket at its origin pose, speed
        // at normal, and the animation controller initialised.
        animPlayStateToZero();
        ResetPosRotation(true);
        NormalAction();
        AnimationCtrl.Init();
    }

    void playAnim(bool add_index, float lerp_value = 0)
    {
        // Calls past the end do nothing; FixedUpdate's loop also checks this.
        if(nowIndex > FrameCount-1)
        {
            return;
        }
        // When the replay is not in state 0, the pose is not updated, but the index still advances
        // and progress is still reported.
        if(animPlayState == 0)
        {
            GetRotationByIndex(lerp_value);
            getPositionByIndex(lerp_value);
            getSpeedAngleInfo(lerp_value);
            if (ShowKeyPoints)
            {
                CreatekeyPoints();
            }
        }

        if (add_index)
        {
            nowIndex++;
        }

        // Progress is computed after the increment, so it counts the sample just shown as played.
        AnimationCtrl.Play(getNowProgress(lerp_value));

        // After the last sample the state becomes 2. ResetPosRotation(false) sets the index back
        // to 0 and pauses the controller, but leaves the racket on its final pose.
        if(nowIndex > FrameCount - 1)
        {
            animPlayState = 2;
            ResetPosRotation(false);
        }
        
    }

    float getNowProgress(float lerp_value)
    {
        // Progress counts the sample being shown as already played; nowIndex has already moved past
        // it. With 100 samples, sample 0 reports 0.01 and sample 99 reports 1.0.
        float frameTime = (float)nowIndex / FrameCount;
        if(lerp_value == 0)
        {
            return frameTime;
        }
        else
        {
            // Example: nowIndex 30, lerp 0.5 and 100 samples give 0.30 + 0.01 × 0.5 = 0.305.
            return frameTime + (1.0f / FrameCount) * lerp_value;
        }
    }

    //暂停
    public void AnimPaused()
    {
        // Pausing freezes the trail and parents its mesh to the racket.
        TrailFixed(true);
    }

    public void OnPauseResumed()
    {
        // Resuming after the end restarts from the origin with cleared markers and a fresh trail;
        // nowIndex is already 0 from ResetPosRotation(false).
        if (animPlayState == 2)
        {
            //继续的时候是当前播放完了,则重置到起始状态
            ResetRecket();
            animPlayStateToZero();
            ClearKeyPoint();
            initTrail();
        }
        else
        {
            // Resuming mid-replay only unpauses the trail; it stays parented where
            // TrailFixed(true) put it.
            deInitTrail();
        }
    }

    void ResetPosRotation(bool reset_to_zero = true)
    {
        // Both branches rewind the index and accumulator. Only reset_to_zero also moves the racket
        // to its origin and reports progress 0; otherwise the controller is paused.
        nowIndex = 0;

        fixedUpdateWaitTime = 0;
        if (reset_to_zero)
        {
            ResetRecket();
            AnimationCtrl.Play(0);
        }
        else
        {
            AnimationCtrl.PlayOrPause(false);
        }
    }

    void ResetRecket()
    {
        // The origin rotation is the first sample's rotation, set in Init.
        RecketObj.transform.localRotation = orginRotation;
        RecketObj.transform.position = orginPosition;
    }

    void animPlayStateToZero()
    {
        animPlayState = 0;
    }

    //获取服务端返回的拍子实时数据
    public void GetPraticeData(string data_str)
    {
        // The previously drawn record mesh and the hit tip are cleared before the new data is
        // parsed.
        RecordMesh.hasDraw = false;
        Mesh.GetComponent<MeshFilter>().mesh.Clear();
        ShowHideHitPointTip(false);
        // The string must hold a "data" array; each entry is read for q1–q4, ax–az, gx and gy.
        JSON jd = new JSON(data_str);
        List<JSON> datalist = jd.ToList<JSON>("data");
        List<Quaternion> rotations = new List<Quaternion>();
        List<Vector3> accelerations = new List<Vector3>();
        Speeds = new List<float>();

        Quaternion rotation = Quaternion.identity;
        Vector3 acceleration = Vector3.zero;

        ClearKeyPoint();
        // Turning this off before the coroutine starts stops playback and dragging from reading
        // lists while they are replaced.
        hasInit = false;
        for (int i = 0; i < datalist.Count; i++)
        {
            float q1 = datalist[i].ToFloat("q1");
            float q2 = datalist[i].ToFloat("q2");
            float q3 = datalist[i].ToFloat("q3");
            float q4 = datalist[i].ToFloat("q4");

            float ax = datalist[i].ToFloat("ax");
            float ay = datalist[i].ToFloat("ay");
            float az = datalist[i].ToFloat("az");

            float gx = datalist[i].ToFloat("gx");
            float gy = datalist[i].ToFloat("gy");
            // Speed is 0.0495 times the length of (gx, gy). Example: gx 30 and gy 40 give length
            // 50, so speed 2.475.
            float speed = 0.0495f * Mathf.Sqrt(gx * gx + gy * gy);
            Speeds.Add(speed);

            // Unity's constructor order is (x, y, z, w), so q1 becomes the scalar part and q2–q4
            // the vector part before Tools.ConvertMatrix converts it.
            rotation = new Quaternion(q2, q3, q4, q1);
            rotation = Tools.ConvertMatrix(rotation);
            // The y and z axes are swapped: ay goes into z and az into y.
            acceleration = new Vector3(ax, az, ay);

            rotations.Add(rotation);
            accelerations.Add(acceleration);
        }
        // FrameCount now equals the number of parsed entries; an empty array makes it 0.
        FrameCount = rotations.Count;
        StartCoroutine(RacketAnimStart(rotations, accelerations));
    }

    IEnumerator RacketAnimStart(List<Quaternion> rotations, List<Vector3> accelerations)
    {
        // Transforms are reset at once, but the path is computed only after two frame ends have
        // passed.
        InitAllState();

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        // Order matters. Init stores the Rotations that GetAllMovePoint reads. GetAllMovePoint
        // must run before GetAllMoveEndPoint, which reads AllMovePoints. The trail is rebuilt
        // after IndexPercent has been passed to it.
        Init(rotations, accelerations);
        GetAllMovePoint();
        GetAllMoveEndPoint();
        initTrail();

        // Set last, so that FixedUpdate and dragging see only complete lists.
        hasInit = true;
    }

    //初始化位置旋转角度等状态
    void InitAllState()
    {
        transform.localRotation = Quaternion.identity;
        // Resetting the racket's parent also undoes the yaw that PacketGetBestFitRotation applies
        // to it.
        RecketObj.transform.parent.localRotation = Quaternion.identity;
        RecketObj.transform.localRotation = Quaternion.identity;
        RecketObj.transform.position = orginPosition;

        RecketDemoMoveObj.transform.localRotation = Quaternion.identity;
        RecketDemoMoveObj.transform.position = orginPosition;

        // Angle markings from the previous data are destroyed.
        HideHeightestPointAngel();
    }

    //持拍方式1:播放慢动作
    public void SingleReceketSlowAction()
    {
        // Toggles between the normal speed and 0.2 of it; at 0.2 each sample lasts 0.05 s.
        if (animSpeed == animOrginSpeed)
        {
            animSpeed = animOrginSpeed * 0.2f;
        }
        else
        {
            animSpeed = animOrginSpeed;
        }
    }

    //恢复正常速度
    public void NormalAction()
    {
        if (animSpeed != animOrginSpeed)
        {
            animSpeed = animOrginSpeed;
        }       
    }

    //改变持拍手.
    public void SwitchHand()
    {
        // Negating the x scale mirrors the hand; calling it twice restores it.
        Vector3 newscale = new Vector3(HandObj.transform.localScale.x * -1, HandObj.transform.localScale.y, HandObj.transform.localScale.z);
        HandObj.transform.localScale = newscale;
    }

    //改变方向
    public void SwitchDirction()
    {
        // Transform.Rotate works in local space by default, so this turns the hand 180° about its
        // own up axis; calling it twice restores it.
        HandObj.transform.Rotate(Vector3.up * 180f);
    }

    //根据所有的点计算最佳旋转
    void PacketGetBestFitRotation()
    {
        //根据第一,中,第三三个位置点来算出拍子的面的方向
        if (AllMovePoints.Count > 0)
        {
            // The plane normal comes from the first, middle and last head points; with 100 points
            // the middle is index 50.
            Vector3 p1 = AllMovePoints[0];
            Vector3 p2 = AllMovePoints[(AllMovePoints.Count) / 2];
            Vector3 p3 = AllMovePoints[(AllMovePoints.Count) - 1];
            Vector3 v1 = p2 - p1;
            Vector3 v2 = p3 - p1;
            Vector3 v3 = Vector3.Cross(v1, v2);
            DemoMoveObj.transform.rotation.SetLookRotation(v3);
            Quaternion q = Quaternion.LookRotation(v3);
            DemoMoveObj.transform.rotation = q;
            // The yaw is saved before turning DemoMoveObj toward the camera, and the change in yaw
            // is then applied to the racket's parent.
            float oldY = DemoMoveObj.transform.rotation.eulerAngles.y;
            //以上算出来最佳面方向,但是拍子的正向还是向上,所以需要DemoMoveObj转一个角度使得拍子面向正确
            DemoMoveObj.transform.LookAt(Camera.main.transform.position, transform.up);
            RecketObj.transform.parent.Rotate(Vector3.up * (DemoMoveObj.transform.rotation.eulerAngles.y - oldY));
        }
    }

    //获取整体点的连续线
    void GetAllMovePoint()
    {
        AllMovePoints = new List<Vector3>();
        IndexPercent = new List<float>();
        float distance_sum = 0;
        Vector3 offsetV = Vector3.zero;
        for (int i = 0; i < FrameCount; i++)
        {
            // Posing RecketDemoMoveObj with each sample's rotation makes TransformVector turn the
            // previous sample's acceleration into world space.
            RecketDemoMoveObj.transform.localRotation = Rotations[i];
            Vector3 offset = Vector3.zero;
            if (i > 0)
            {
                Vector3 panelAcce = RecketDemoMoveObj.transform.TransformVector(Accelerations[i - 1]);
                // s = v·dt + ½·a·dt². Example: with v zero, a = (0, 0, 10) and dt 0.01, the offset
                // is (0, 0, 0.0005).
                offset = offsetV * aimClipTime + 0.5f * panelAcce * aimClipTime * aimClipTime;
                distance_sum += offset.magnitude;
                IndexPercent.Add(distance_sum);
                // The velocity is updated after the offset, so each step uses the velocity at the
                // start of the step.
                offsetV = offsetV + panelAcce * aimClipTime;
            }
            else
            {
                // Sample 0 has no displacement and starts the path at RecketDemoMoveObj's current
                // position, which InitAllState set to the origin.
                IndexPercent.Add(0f);
                offset = Vector3.zero; //把拍子位置偏移初始值设置为0,0
                offsetV = Vector3.zero;
            }
            RecketDemoMoveObj.transform.position = RecketDemoMoveObj.transform.position + offset;
            AllMovePoints.Add(RecketDemoMoveObj.transform.position);
        }
        //归一到0-1上
        for (int i = 0; i < IndexPercent.Count; i++)
        {
            // Example: distances 0, 0.1 and 0.3 become 0, 0.333 and 1. If the head never moves,
            // the total is 0 and each entry becomes NaN.
            IndexPercent[i] = IndexPercent[i] / distance_sum;
        }
        SimpleTrail.InitTrailSpeedColorInfo(Speeds,IndexPercent);
    }

    //获取整体点的连续线
    void GetAllMoveEndPoint()
    {
        AllMoveEndPoints = new List<Vector3>();
        AllMoveStartPoints = new List<Vector3>();
        float distance_sum = 0; 
        Vector3 offsetV = Vector3.zero;
        RecketDemoMoveObj.transform.localPosition = Vector3.zero;       //由于移动没有整体播放,而是分开来播放的,所以开始数据还是要0,0,0;
        for (int i = 0; i < FrameCount; i++)
        {
            // For each sample the demo object is posed with that rotation and path point, and
            // RecketDemoMoveEndObj's world position is read straight after.
            RecketDemoMoveObj.transform.localRotation = Rotations[i];
            RecketDemoMoveObj.transform.position = AllMovePoints[i];
            AllMoveEndPoints.Add(RecketDemoMoveEndObj.transform.position);
            AllMoveStartPoints.Add(RecketDemoMoveObj.transform.position);
        }
    }

    void initTrail()
    {
        // The old trail mesh is destroyed and detached before the trail is initialised and
        // activated again.
        TrailFixed(false);
        SimpleTrail.Init();
        SimpleTrail.Activate();
    }

    void deInitTrail(float _time = 0.1f)
    {
        SimpleTrail.PauseSet(false);
    }

    void TrailFixed(bool _fixed)
    {
        // The mesh object is cached on first use; if the trail has none yet, neither branch does
        // anything.
        if (TrailObj == null)
        {
            TrailObj = SimpleTrail.mMeshObj;
        }
        if (_fixed)
        {
            if (TrailObj != null)
            {
                SimpleTrail.PauseSet(true);
                TrailObj.transform.parent = RecketObj.transform;
            }
        }
        else
        {
            if (TrailObj != null)
            {
                SimpleTrail.DestroyTrail();
                TrailObj.transform.parent = null;
                TrailObj.transform.localPosition = Vector3.zero;
                TrailObj.transform.localRotation = Quaternion.identity;
                SimpleTrail.PauseSet(false);
            }
        }
    }

    void InitKeyPoints(int array_len)
    {
        // Only grows the pool up to array_len; existing objects are kept.
        for (int i = AllKeyPoints.Count; i < array_len; i++)
        {
            GameObject obj = Instantiate(KeyPointObj, Vector3.zero, Quaternion.identity) as GameObject;
            obj.SetActive(false);
            AllKeyPoints.Add(obj);
        }
    }

    public void ClearKeyPoint()
    {
        keyPointRealPoses = new List<Vector3>();
        for (int i = 0; i < AllKeyPoints.Count; i++)
        {
            // DontRequireReceiver lets markers without a ClearSpline handler pass. The pool itself
            // is kept and only deactivated.
            AllKeyPoints[i].SendMessage("ClearSpline", SendMessageOptions.DontRequireReceiver);
            AllKeyPoints[i].SetActive(false);                
        }
        allKeyPointsNowIndex = 0;
    }

    void CreatekeyPoints()
    {
        // At most one marker is made per head point.
        if (allKeyPointsNowIndex >= AllMovePoints.Count)
        {
            return;
        }

        GameObject obj = null;
        Vector3 newPostion = KeyPointEndPos.transform.position;
        // Any earlier marker closer than 0.1 pushes the new one 0.1 past the last marker. After
        // the first two samples the push follows the direction of the last two markers. Example:
        // markers at (0,0,0) and (0.1,0,0) place the new one at (0.2,0,0).
        for (int i = 0; i < keyPointRealPoses.Count; i++)
        {
            float dis = Vector3.Distance(newPostion, keyPointRealPoses[i]);
            if (dis < ballRaidus * 2)
            {
                if (nowIndex > 1)
                {
                    newPostion = keyPointRealPoses[keyPointRealPoses.Count - 1] + (keyPointRealPoses[keyPointRealPoses.Count - 1] - keyPointRealPoses[keyPointRealPoses.Count - 2]).normalized * (ballRaidus * 2);
                    
                }
                else
                {
                    //防止如果拍头不动的话球的坐标会不变
                    newPostion = keyPointRealPoses[keyPointRealPoses.Count - 1]+(newPostion- keyPointRealPoses[keyPointRealPoses.Count - 1]).normalized * (ballRaidus * 2);

                }
            }
        }
        keyPointRealPoses.Add(newPostion);
        
        // Pooled objects are reused first; the pool only grows when it runs out.
        if (allKeyPointsNowIndex < AllKeyPoints.Count)
        {
            obj = AllKeyPoints[allKeyPointsNowIndex];
            obj.transform.position = newPostion;
            obj.SetActive(true);
        }
        else
        {
            obj = Instantiate(KeyPointObj, newPostion, Quaternion.identity) as GameObject;
            AllKeyPoints.Add(obj);
        }

        KeyPoint kp = obj.GetComponent<KeyPoint>();
        // The speed label is indexed by the marker count, not by nowIndex.
        kp.Init(Speeds[allKeyPointsNowIndex].ToString(), KeyPintStartPos.transform.position, newPostion);
        allKeyPointsNowIndex++;
    } 

    public void SingleSetShowKeyPoints(bool _show)
    {
        ShowKeyPoints = _show;
        // Turning markers off clears them; turning them on only affects samples played afterwards.
        if (!ShowKeyPoints)
        {
            ClearKeyPoint();
        }
    }

    public void SetTrailSpeedColor(string _data)
    {
        // Expects "index,r,g,b,a" with 0–255 channels. Example: "2,255,128,0,255" gives index 2
        // with colour (1, 0.502, 0, 1). Any other field count is ignored, and a non-numeric field
        // makes Parse throw.
        string[] arr = _data.Split(',');
        if (arr.Length == 5)
        {
            Color newColor = new Color(float.Parse(arr[1]) / 255f, float.Parse(arr[2]) / 255f, float.Parse(arr[3]) / 255f, float.Parse(arr[4]) / 255f);
            SimpleTrail.SetTrailSpeedColor(int.Parse(arr[0]), newColor);
        }
    }

    public void SetTrailMaxSpeed(int max_speed)
    {
        SimpleTrail.SetTrailMaxSpeed(max_speed);
    }

    void HideHeightestPointAngel()
    {
        // Each marking's text and both of its lines are destroyed, and then all three lists are
        // emptied.
        for (int i = 0; i < HeightPointAngleText.Count; i++)
        {
            if (HeightPointAngleText[i] != null)
            {
                Destroy(HeightPointAngleText[i]);
            }
            if(HeightPointAngelLine[i] != null)
            {
                VectorLine angelLine = HeightPointAngelLine[i];
                VectorLine.Destroy(ref angelLine);
            }
            if(HeightPointVerticalLine[i] != null)
            {
                VectorLine verticalLine = HeightPointVerticalLine[i];
                VectorLine.Destroy(ref verticalLine);
            }
        }
        HeightPointAngelLine.Clear();
        HeightPointVerticalLine.Clear();
        HeightPointAngleText.Clear();
    }

    //展示指定点的击球点提示
    public void ShowHitPoint(int _index = 10)
    {
        Debug.Log("_index:"+_index);
        // Needs the end points from GetAllMoveEndPoint, at least 3 samples and an index inside the
        // list; otherwise nothing is shown.
        if (AllMoveEndPoints == null || AllMoveEndPoints.Count < 3 || _index < 0 || _index >= AllMoveEndPoints.Count)
        {
            return;
        }
        Vector3 speed_dir = AllMoveEndPoints[_index] - AllMoveStartPoints[_index];
        HitPointTip.transform.position = AllMoveEndPoints[_index];
        // The tip faces against the sample's start-to-end direction.
        HitPointTip.transform.forward = -speed_dir;
        ShowHideHitPointTip(true);        
    }

    //隐藏或展示击球点动态显示
    void ShowHideHitPointTip(bool _enabled)
    {
        HitPointTip.gameObject.SetActive(_enabled);
    }

    public void ShowHeightestPointAngel(int _index = 10)
    {
        // Needs at least 3 end points. An _index outside 0..Count−1 is not checked and makes the
        // list access throw.
        if (AllMoveEndPoints == null || AllMoveEndPoints.Count < 3)
        {
            return;
        }
        //显示任意点的角度

        float p_distance = 0.05f;
        Vector3 p1;
        Vector3 p2;
        Vector3 p3;
        Vector3 p4;
        Vector3 lastp;
        Vector3 atp;
        Vector3 ap5;
        // Three neighbouring end points are used, shifted inward at either end. lastp points from
        // the middle point toward the midpoint of the outer two. Example: (0,0,0), (1,1,0) and
        // (2,0,0) give lastp (0,−1,0), so atp = (1, 0.95, 0).
        if (_index == 0)
        {
            p1 = AllMoveEndPoints[_index];
            p2 = AllMoveEndPoints[_index+1];
            p3 = AllMoveEndPoints[_index+2];
            p4 = (p1 + p3) * 0.5f;
            lastp = (p4 - p2).normalized;
            atp = p1 + lastp * p_distance * 2;

        }
        else if (_index == AllMoveEndPoints.Count - 1)
        {
            p1 = AllMoveEndPoints[_index - 2];
            p2 = AllMoveEndPoints[_index - 1];
            p3 = AllMoveEndPoints[_index];
            p4 = (p1 + p3) * 0.5f;
            lastp = (p4 - p2).normalized;
            atp = p3 + lastp * p_distance;
        }
        else
        {
            p1 = AllMoveEndPoints[_index - 1];
            p2 = AllMoveEndPoints[_index];
            p3 = AllMoveEndPoints[_index+1];

            p4 = (p1 + p3) * 0.5f;
            lastp = (p4 - p2).normalized;
            atp = p2 + lastp * p_distance;
        }

        //算角的交点用到的两个对角线的另外两个点
        Vector3 ap4;
        Vector3 ap6;
        Vector3 BallPos = AllMoveEndPoints[_index];
        // belowBallPos is straight below the ball at y = -2. The angle shown is between that
        // vertical and the curve offset, and it is sent as an integer ×100, so 45.5° becomes 4550.
        Vector3 belowBallPos = new Vector3(BallPos.x,-2, BallPos.z);
        ap5 = belowBallPos - BallPos;
        ap4 = atp - BallPos;
        
        // ap5 here is not unit length, so ap6 lies 0.05 × (ball height + 2) below the ball.
        // Example: at y = 1 it is 0.15 below.
        ap6 = BallPos + ap5 * p_distance;
        
        ap5 = (atp + ap6) *0.5f;
        //显示角度的文字偏移
        Vector3 v0 = ap5 + (ap5-BallPos).normalized* p_distance *2;
        // The middle corner of the drawn polyline is the midpoint of atp and ap6, pushed 0.05 away
        // from the ball; the text at v0 is pushed twice as far.
        ap5 = ap5 + (ap5 - BallPos).normalized* p_distance;                
        Vector3[] showLinePoints = new Vector3[3] { atp, ap5, ap6 };
        Vector3[] showVerLinePoints = new Vector3[2] { BallPos, belowBallPos };
        //计算角度
        float angel = Vector3.Angle(belowBallPos - BallPos, ap4);
        GameObject angelText = Instantiate(AngelTextTrans).gameObject;
        angelText.transform.position = v0;
        // The text and the two lines are stored at the same index, so HideHeightestPointAngel can
        // remove them together.
        angelText.transform.parent = transform;
        HeightPointAngleText.Add(angelText);
        int angel_int = (int)(angel * 100);
        angelText.SendMessage("Init", angel_int);
        HeightPointAngelLine.Add(Tools.DrawLine(new List<Vector3>(showLinePoints),false,null,30,Color.green));
        HeightPointVerticalLine.Add(Tools.DrawLine(new List<Vector3>(showVerLinePoints),false,null,5,Color.green));
               
        // After 0.05 s, SetSplineParent moves the object named "VectorCanvas3D", if found, under
        // this object.
        Invoke("SetSplineParent",0.05f);
    }

    void SetSplineParent()
    {
        // If no object has that name, nothing is changed.
        GameObject vectorCanvas = GameObject.Find("VectorCanvas3D");
        if (vectorCanvas != null)
        {
            vectorCanvas.transform.SetParent(transform);
        }
    }
}
