/*
 * Replays a recorded racket swing: a data string of per-frame sensor values becomes rotation and
 * acceleration lists, which FixedUpdate steps through at a rate set by animSpeed while
 * acceleration is integrated into the racket's local position. GetPraticeData, reached by
 * Messenger or from Start, resets the rig, waits, then calls Init, computes the whole path into
 * AllMovePoints and turns the racket's parent so the swing plane faces the camera. nowIndex,
 * orginSpeed, recketObjNowIndexPos and animPlayState hold the playback state; playAnim advances it
 * one frame at a time and CustomDragPlay rebuilds it for any progress. AnimationController gets
 * progress and pause calls, and the XWeaponTrail is frozen, attached, detached and restarted
 * around pauses.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Vectrosity;
using Xft;

public class SingleRecketControllerNew : MonoBehaviour
{
    #region Attributute
    public XWeaponTrail SimpleTrail;
    GameObject TrailObj;
    public SingleRecketRotate RotateCtrl;
    public GameObject RecketObj;
    public GameObject DemoMoveObj;
    public GameObject DemoMoveObj2;
    //球拍状态控制
    public AnimationController AnimationCtrl;
    //手部控制
    public GameObject HandObj;
    //轨迹
    private float animOrginSpeed = 0.7f;           //速度保存记录  慢动作时使用
    private float animSpeed = 0.7f;       //速度保存记录  慢动作时使用
    /// <summary>
    /// Time banked for frame steps that FixedUpdate has not played yet; the unspent remainder
    /// carries over to the next call.
    /// </summary>
    float fixedUpdateWaitTime;
    //对比公式
    public float WaitTimePerAction = 1.0f;
    //---------------------------------------------
    float aimClipTime = 0.01f;
    float fixedUpdateTime = 0.01f;
    /// <summary>
    /// Frame count of the loaded data; GetPraticeData replaces the starting 100 with the number of
    /// parsed frames.
    /// </summary>
    private static int FrameCount = 100;
    List<Quaternion> Rotations;//角度数组
    List<Vector3> Accelerations;//加速度数组
    List<Vector3> AllMovePoints;
    private bool hasInit;
    Vector3 orginPosition;
    Quaternion orginRotation;

    //-----
    int nowIndex;                            //现在执行第几个动作
    /// <summary>
    /// 控制位置和角度改变的变量
    /// </summary>
    int animPlayState;      //0是normal状态加速度指定位置, 1是开始状态, 2是结束状态 停止加速度重置动画
    Vector3 recketObjNowIndexPos;              // 记录球拍上一个位置的坐标  位置不会回到原点
    Vector3 orginSpeed = Vector3.zero;         //记录初始速度
    #endregion
    #region Unity
    void Awake()
    {
        orginPosition = RecketObj.transform.localPosition;
        recketObjNowIndexPos = RecketObj.transform.localPosition;

        Messenger.AddListener<string>("GetPraticeData", GetPraticeData);
        Messenger.AddListener("SwitchHand", SwitchHand);
        Messenger.AddListener("SwitchDirction", SwitchDirction);
        Messenger.AddListener("SingleReceketSlowAction", SingleReceketSlowAction);
    }

    void Start()
    {
        // If MsgReceiver already holds practice data, it is loaded now without waiting for the
        // GetPraticeData message.
        if (MsgReceiver.PraticeData != string.Empty)
        {
            GetPraticeData(MsgReceiver.PraticeData);
        }
    }
    void OnDestroy()
    {
        // Any exception from listener removal is swallowed so destruction goes on.
        try
        {
            Messenger.RemoveListener<string>("GetPraticeData", GetPraticeData);
            Messenger.RemoveListener("SwitchHand", SwitchHand);
            Messenger.RemoveListener("SwitchDirction", SwitchDirction);
            Messenger.RemoveListener("SingleReceketSlowAction", SingleReceketSlowAction);
        }
        catch { }
    }
    /// <summary>
    /// 用fixedupdate来控制播放  可以每帧获取CPU的操作权 fixedupdate为50fps 可以根据游戏帧数换算并播放几次 ---- 依据陀螺仪的采集频率
    /// </summary>
    void FixedUpdate()
    {
        // Nothing plays in the end state, before Init has finished, while the animation controller
        // is paused, or past the last frame.
        if (animPlayState == 2 || !hasInit || !AnimationCtrl.IsPlaying || nowIndex > FrameCount - 1)
        {
            return;
        }
        // A zero speed would make the per-frame time zero, so playback halts instead.
        if (animSpeed == 0) return;

        fixedUpdateWaitTime += fixedUpdateTime;
        // Example at animSpeed 0.7: 0.01 / 0.7 is about 0.0143 s per frame; the first call banks
        // 0.01 and plays nothing, the second banks 0.02, plays one frame and keeps about 0.0057 s.
        float nowActionNeedTime = aimClipTime / animSpeed;//每个动作的执行所需时间
        float animPlayTimes = 0;
        if (nowActionNeedTime != 0)
        {
            animPlayTimes = fixedUpdateWaitTime / nowActionNeedTime;
        }
        // The bank grows by the constant fixedUpdateTime, not by Time.fixedDeltaTime; at the slow
        // speed 0.14 one frame plays about every 7 calls.
        int forTimes = Mathf.FloorToInt(animPlayTimes);
        int i = 0;
        for (i = 0; i < forTimes && nowIndex < FrameCount && animPlayState != 2; i++)
        {
            playAnim(true);
        }
        // Only the time of frames actually played is removed, so a loop cut short by the end state
        // keeps the rest.
        fixedUpdateWaitTime -= i * nowActionNeedTime;
    }
    #endregion
    #region Method
    /// <summary>
    /// 通过自定义的进度条拖拽
    /// </summary>
    public void CustomDragPlay(float _progress)
    {
        // _progress should stay within 0 to 1 so the index stays inside the lists. Example with
        // 100 frames and 0.5: allValue 49.5, nowIndex 49, lerpValue 0.5, so the rotation is
        // halfway between frames 49 and 50.
        if (!hasInit) return;
        if (SimpleTrail.isPausing) initTrail();
        // Dragging clears the end and slow-down states, so the position follows the drag and
        // playback can resume from here.
        animPlayStateToZero();

        float allValue = (FrameCount - 1) * _progress;
        nowIndex = Mathf.FloorToInt(allValue);
        float lerpValue = allValue - nowIndex;
        if (lerpValue == 0)
        {
            RecketObj.transform.localRotation = Rotations[nowIndex];
        }
        else
        {
            if (nowIndex < FrameCount - 1)
            {
                RecketObj.transform.localRotation = Quaternion.Lerp(
                    Rotations[nowIndex],
                    Rotations[nowIndex + 1],
                    lerpValue);
            }
            else
            {
                RecketObj.transform.localRotation = Rotations[nowIndex];
            }
        }
        getPositionByIndex(nowIndex, lerpValue);
    }

    /// <summary>
    /// 换算出给定帧下的位置
    /// </summary>
    /// <param name="Index">可以就是索引</param>
    private void getPositionByIndex(int _index, float _lerp)
    {
        // The position is rebuilt from the origin every time by integrating each frame up to and
        // including _index, so it does not depend on where playback was.
        if (_index > FrameCount - 1) return;
        bool hasNoEmpty = true;
        Vector3 orginSpeed = Vector3.zero;
        Vector3 allMove = Vector3.zero;
        for (int i = 0; i <= _index && i < FrameCount; i++)
        {
            // A zero acceleration marks the end of the recorded motion; integration stops there
            // and no partial step is added.
            if (Accelerations[i] == Vector3.zero)
            {
                hasNoEmpty = false;
                break;
            }
            allMove += orginSpeed * aimClipTime +
                0.5f * Accelerations[i] * aimClipTime * aimClipTime;
            orginSpeed += Accelerations[i] * aimClipTime;
        }
        // The stored position and speed are the values at the whole index, so playback resumes
        // with the step after it, without the fractional part. At the last frame its step plays
        // once more, so playback still reaches the end state.
        nowIndex = Mathf.Min(_index + 1, FrameCount - 1);
        recketObjNowIndexPos = orginPosition + allMove;
        this.orginSpeed = orginSpeed;
        if (_lerp > 0 && hasNoEmpty)
        {
            // The fraction uses the speed after frame _index and the next frame's acceleration,
            // the same step playAnim would take next; _lerp is above 0 only when _index is below
            // the last frame.
            Vector3 supplyMove = orginSpeed * aimClipTime +
                            0.5f * Accelerations[_index + 1] * aimClipTime * aimClipTime;
            allMove += Vector3.Lerp(Vector3.zero, supplyMove, _lerp);
        }

        RecketObj.transform.localPosition = orginPosition + allMove;
    }
    /// <summary>
    /// 初始化位置角度数组,及开始之前的设置
    /// </summary>
    /// <param name="rotations"></param>
    /// <param name="accelerations"></param>
    public void Init(List<Quaternion> rotations, List<Vector3> accelerations)
    {
        Rotations = rotations;
        Accelerations = accelerations;   //获取位置和角度数组
        // With an empty rotation list orginRotation keeps its previous value.
        if (rotations != null && rotations.Count > 0)
        {
            orginRotation = rotations[0];
        }
        // Resets index, speed and racket pose to the start and the controller to progress 0,
        // restores normal speed, then sets hasInit so FixedUpdate may play.
        animPlayStateToZero();
        ResetPosRotation();
        NormalAction();
        //播放之前先修改为正常播放状态
        AnimationCtrl.Init();
        hasInit = true;
    }
    /// <summary>
    /// 播放
    /// </summary>
    /// <param name="lerp_value">插值</param>
    private void playAnim(bool add_index, float lerp_value = 0)
    {
        // add_index true plays and commits a whole frame; false only previews the fraction
        // lerp_value of the step without changing index, speed or stored position.
        if (nowIndex > FrameCount - 1) return;
        //旋转改变
        if (add_index)
        {
            RecketObj.transform.localRotation = Rotations[nowIndex];

        }
        else
        {
            if (nowIndex < FrameCount - 1)
            {
                RecketObj.transform.localRotation = Quaternion.Lerp(
                    Rotations[nowIndex],
                    Rotations[nowIndex + 1],
                    lerp_value);
            }
            else
            {
                RecketObj.transform.localRotation = Rotations[nowIndex];
            }
        }
        // Only state 0 moves the racket; in state 1 the rotation keeps playing while the position
        // stays where the motion ended.
        if (animPlayState == 0)
        {
            if (add_index)
            {
                // Constant-acceleration step: displacement v*dt + 0.5*a*dt*dt, then v += a*dt.
                // From rest with a = (2, 0, 1) and dt 0.01 the racket moves (0.0001, 0, 0.00005)
                // and the speed becomes (0.02, 0, 0.01).
                Vector3 allMove = orginSpeed * aimClipTime +
                          0.5f * Accelerations[nowIndex] * aimClipTime * aimClipTime;
                orginSpeed += Accelerations[nowIndex] * aimClipTime;
                RecketObj.transform.localPosition = recketObjNowIndexPos + allMove;
                recketObjNowIndexPos = RecketObj.transform.localPosition;
            }
            else
            {
                Vector3 allMove = orginSpeed * aimClipTime +
                          0.5f * Accelerations[nowIndex] * aimClipTime * aimClipTime;
                Vector3 supplyMove = Vector3.Lerp(Vector3.zero, allMove, lerp_value);
                RecketObj.transform.localPosition = recketObjNowIndexPos + supplyMove;
            }
        }
        if (add_index) nowIndex++;
        AnimationCtrl.Play(getNowProgress(lerp_value));
        // After the last frame the end state is set and index, speed and wait time go back to
        // zero, while the racket keeps its final pose and the controller is paused.
        if (nowIndex > FrameCount - 1)
        {
            animPlayState = 2;
            ResetPosRotation(false);
        }
        else checkAnimFinished();
    }
    float getNowProgress(float lerp_value)
    {
        // Progress counts the frame just played; nowIndex has already moved past it. With 100
        // frames, frame 49 gives 0.5.
        float nowProgress = (float)nowIndex / FrameCount;
        // A preview adds part of one frame's share: 49 frames done plus a fraction of 0.5 gives
        // 0.495.
        if (lerp_value == 0)
            return nowProgress;
        else
            return nowProgress + 1.0f / FrameCount * lerp_value;
    }

    #region ---Btn Call
    /// <summary>
    /// 播放中暂停
    /// </summary>
    public void AnimPaused()
    {
        // Pausing freezes the trail and parents its mesh to the racket, so the trail moves with
        // the racket while it is dragged.
        TrailFixed(true);
    }
    /// <summary>
    /// 播放结束
    /// </summary>
    public void OnPauseResumed()
    {
        // After the end state the racket returns to the start pose and a fresh trail begins;
        // otherwise the paused trail resumes.
        if (animPlayState == 2)
        {//重置拍子位置
            ResetRecket();
            animPlayStateToZero();
            initTrail();
        }
        else
        {//结束轨迹动画
            deInitTrail();
        }
    }
    /// <summary>
    /// Tests the frame about to play; once it has zero acceleration, position updates stop until
    /// animPlayStateToZero runs.
    /// </summary>
    void checkAnimFinished()
    {
        if (Accelerations[nowIndex] == Vector3.zero)
        {
            animPlayState = 1;//减速状态
        }
    }
    /// <summary>
    /// 初始化位置角度
    /// </summary>
    void ResetPosRotation(bool reset_to_zero = true)
    {
        // Only the playback counters are reset here; animPlayState is left as the caller set it.
        nowIndex = 0;
        orginSpeed = Vector3.zero;
        fixedUpdateWaitTime = 0;
        //重置空间位置角度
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
        RecketObj.transform.localRotation = orginRotation;
        RecketObj.transform.localPosition = orginPosition;
        recketObjNowIndexPos = RecketObj.transform.localPosition;
    }
    void animPlayStateToZero()
    {
        animPlayState = 0;
    }
    #endregion
    #region ---Curve Init

    /// <summary>
    /// 接收服务器发来的数据   开始动态曲线的播放
    /// </summary>
    /// <param name="data_str"></param>
    public void GetPraticeData(string data_str)
    {
        // Each ';'-separated segment is one frame and needs at least seven comma-separated
        // numbers, or indexing or float.Parse throws. Acceleration takes fields 4, 6 and 5 as x, y
        // and z divided by 3.6; for example 7.2, 0 and 3.6 give (2, 0, 1).
        string[] array = data_str.Split(';');        //数据用;分割
        List<Quaternion> rotations = new List<Quaternion>();
        List<Vector3> accelerations = new List<Vector3>();
        Quaternion q = Quaternion.identity;
        Vector3 accelerationChange = new Vector3();
        Vector3 accelerationChange2 = new Vector3();
        int supplementCount = 0;
        for (int i = 0; i < array.Length; i++)
        {

            string[] arrayPerFrame = array[i].Split(',');
            float m0 = float.Parse(arrayPerFrame[0]);
            float m1 = float.Parse(arrayPerFrame[1]);
            float m2 = float.Parse(arrayPerFrame[2]);
            float m3 = float.Parse(arrayPerFrame[3]);
            float m4 = float.Parse(arrayPerFrame[4]);
            float m5 = float.Parse(arrayPerFrame[5]);
            float wX = float.Parse(arrayPerFrame[6]);

            accelerationChange2 = new Vector3(m4, wX, m5);
            accelerationChange2 /= 3.6f;
            accelerationChange = accelerationChange2;
            rotations.Add(q);
            accelerations.Add(accelerationChange);
        }
        for (int i = 0; i < supplementCount; i++)
        {
            rotations.Add(Quaternion.identity);
            accelerations.Add(Vector3.zero);
        }
        // FrameCount is static, so it is shared by every instance of this controller. FixedUpdate
        // waits until Init has swapped in the new lists.
        hasInit = false;
        FrameCount = rotations.Count;
        StartCoroutine(RacketAnimStart(rotations, accelerations));
    }
    IEnumerator RacketAnimStart(List<Quaternion> rotations, List<Vector3> accelerations)
    {
        // InitAllState runs at once and Init only after two end-of-frame waits; GetAllMovePoint
        // needs the lists Init sets, and PacketGetBestFitRotation needs the points GetAllMovePoint
        // produces.
        InitAllState();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();//比动作更晚的时间实例化 因为动作里面依赖了什么组件
        Init(rotations, accelerations);  //传入位置角度数组
        GetAllMovePoint();
        PacketGetBestFitRotation();
        initTrail();
    }
    void InitAllState()
    {
        // Clears the drag pitch count and every rotation from this object down the racket's chain,
        // including its parent and grandparent, so yaw added by an earlier
        // PacketGetBestFitRotation does not build up across loads.
        RotateCtrl.Init();
        transform.localRotation = Quaternion.identity;
        RecketObj.transform.parent.parent.localRotation = Quaternion.identity;
        RecketObj.transform.parent.localRotation = Quaternion.identity;
        RecketObj.transform.localRotation = Quaternion.identity;
        RecketObj.transform.localPosition = Vector3.zero;
    }
    /// <summary>
    /// 慢动作
    /// </summary>
    public void SingleReceketSlowAction()
    {
        // Toggles between 0.7 and 0.7 * 0.2 = 0.14; the exact float comparison holds because only
        // these two values are ever assigned.
        if (animSpeed == animOrginSpeed) animSpeed = animOrginSpeed * 0.2f;
        else animSpeed = animOrginSpeed;
    }
    /// <summary>
    /// 正常播放
    /// </summary>
    public void NormalAction()
    {
        if (animSpeed != animOrginSpeed) animSpeed = animOrginSpeed;
    }
    /// <summary>
    /// 左右手切换
    /// </summary>
    public void SwitchHand()
    {
        // Negating the x scale mirrors the hand and everything under it.
        Vector3 transValue = new Vector3(HandObj.transform.localScale.x * -1,
            HandObj.transform.localScale.y, HandObj.transform.localScale.z);
        HandObj.transform.localScale = transValue;
    }
    /// <summary>
    /// 正反手切换 -（主要是挥拍正视角染色那块不同  可能不用）
    /// </summary>
    public void SwitchDirction()
    {
        HandObj.transform.Rotate(Vector3.up * 180);
    }
    #endregion


    /// <summary>
    /// 计算合适的四元素 去修正球拍方向
    /// </summary>
    private void PacketGetBestFitRotation()
    {
        // The swing plane is taken through the first, middle and last path points; with 5 points
        // these are indexes 0, 2 and 4, and the cross product gives its normal.
        if (AllMovePoints.Count > 0)
        {
            Vector3 a = AllMovePoints[0];
            Vector3 b = AllMovePoints[AllMovePoints.Count / 2];
            Vector3 c = AllMovePoints[AllMovePoints.Count - 1];
            Vector3 ab = b - a;
            Vector3 ac = c - a;
            Vector3 normal = Vector3.Cross(ab, ac);
            DemoMoveObj.transform.rotation.SetLookRotation(normal);
            Quaternion q = Quaternion.LookRotation(normal);
            DemoMoveObj.transform.rotation = q;
            // new_y is the yaw that faces the plane normal; after DemoMoveObj turns toward the
            // camera, the racket's parent turns by the yaw difference, turning the swing plane's
            // normal toward the camera in yaw only.
            float new_y = DemoMoveObj.transform.rotation.eulerAngles.y;
            DemoMoveObj.transform.LookAt(Camera.main.transform.position, this.transform.up);



            RecketObj.transform.parent.Rotate(Vector3.up * (DemoMoveObj.transform.rotation.eulerAngles.y - new_y));
        }
    }
    /// <summary>
    /// 由陀螺仪的角度和加速度——》位置坐标（即虚拟演示球拍跑动过的轨迹坐标点）
    /// </summary>
    private void GetAllMovePoint()
    {
        // Runs the playback integration over the whole recording, moving DemoMoveObj in world
        // space and recording DemoMoveObj2's world position after each frame; it stops at the
        // first zero acceleration, as playback does.
        AllMovePoints = new List<Vector3>();
        Vector3 orginSpeed = Vector3.zero;
        for (int i = 0; i < FrameCount; i++)
        {
            if (Accelerations[i].x == 0 && Accelerations[i].y == 0 && Accelerations[i].z == 0)
                break;
            DemoMoveObj.transform.localRotation = Rotations[i];
            Vector3 allMove = orginSpeed * aimClipTime +
                          0.5f * Accelerations[i] * aimClipTime * aimClipTime;
            orginSpeed += Accelerations[i] * aimClipTime;
            DemoMoveObj.transform.position = DemoMoveObj.transform.position + allMove;
            AllMovePoints.Add(DemoMoveObj2.transform.position);
        }

    }

    #endregion
    #region ---Trail

    void initTrail()
    {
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
        // The trail mesh is looked up lazily and cached; while it is missing, TrailFixed does
        // nothing.
        if (TrailObj == null) TrailObj = SimpleTrail.mMeshObj;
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
                // Unfreezing destroys the drawn trail and moves the mesh back to the scene root at
                // the origin pose before the trail runs again.
                SimpleTrail.DestroyTrail();
                TrailObj.transform.parent = null;

                TrailObj.transform.localPosition = Vector3.zero;
                TrailObj.transform.localRotation = Quaternion.identity;
                SimpleTrail.PauseSet(false);
            }
        }
    }
    #endregion
}
