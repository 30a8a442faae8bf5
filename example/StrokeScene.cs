// The stroke view: the player that plays the chosen stroke (ActionController), the data player that shows
// key points (ActionControllerFixPos), the demo player (ActionControllerSimple), slider and play button,
// with one animator clip per stroke name on each player, as the scene file and its animator controllers hold them.
using UnityEngine;
using Xft;

namespace Example
{
    public static partial class Scenes
    {
        const float StrokeClipLength = 2f;
        const int StrokeCurveKeys = 100;    // keys every 0.01 of the clip: every frame at speed 1 lands on one

        /// <summary>Stroke view: Player (ActionController, Animator, PlayerRotate) with RacketHead, DataPlayer with
        /// DataRacketHead, DemoPlayer with DemoRacketHead and DemoHand, Slider and PlayPauseBtn.</summary>
        static void BuildStroke(Host host)
        {
            // Key-point ball (SpecialPoint) and angle label prefabs.
            GameObject prefabs = Root("Prefabs");
            GameObject ball = Make("KeyBall", prefabs);
            SpecialPoint point = ball.AddComponent<SpecialPoint>();
            point.BallRender = ball.AddComponent<Renderer>();
            point.Text3D = Make("Text3D", ball).AddComponent<TextMesh>();
            point.Text2D = Make("Text2D", ball).AddComponent<TextMesh>();
            GameObject label = Make("AngleText", prefabs);
            label.AddComponent<AngelText>().Text3D = label.AddComponent<TextMesh>();
            Material lineMaterial = new Material { name = "LineMaterial" };

            GameObject scene = Root("StrokeScene");
            // The events reach the object that holds the Animator, so each controller sits beside its animator.
            GameObject player = Make("Player", scene);
            GameObject head = Make("RacketHead", player);
            GameObject data = Make("DataPlayer", scene);
            GameObject dataHead = Make("DataRacketHead", data);
            GameObject demo = Make("DemoPlayer", scene, new Vector3(2, 0, 0));
            GameObject demoHead = Make("DemoRacketHead", demo);
            GameObject hand = Make("DemoHand", demo, new Vector3(0, 1.5f, 0));

            ActionControllerSimple demoCtrl = demo.AddComponent<ActionControllerSimple>();
            demoCtrl.PlayerAnimator = StrokeAnimator(demo, demoHead.name, false);
            demoCtrl.PacketPosObj = demoHead;
            demoCtrl.HandObj = hand;
            demoCtrl.SimpleTrail = demoHead.AddComponent<XWeaponTrail>();
            demoCtrl.PointTrans = ball.transform;
            demoCtrl.AngelTextTrans = label.transform;
            demoCtrl.LineMaterial = lineMaterial;

            ActionControllerFixPos dataCtrl = data.AddComponent<ActionControllerFixPos>();
            dataCtrl.PlayerAnimator = StrokeAnimator(data, dataHead.name, true);
            dataCtrl.PacketPosObj = dataHead;
            dataCtrl.PointTrans = ball.transform;
            dataCtrl.AngelTextTrans = label.transform;
            dataCtrl.LineMaterial = lineMaterial;
            dataCtrl.DemoPlayer = demoCtrl;

            GameObject ui = Make("UIRoot", scene);
            UISlider slider = Make("Slider", ui, new Vector3(0, -300, 0)).AddComponent<UISlider>();
            GameObject button = Make("PlayPauseBtn", ui, new Vector3(-400, -300, 0));
            PlayPauseBtn playPause = button.AddComponent<PlayPauseBtn>();
            playPause.BntBmp = button.AddComponent<UISprite>();
            playPause.BntBmp.spriteName = "Play";

            ActionController ctrl = player.AddComponent<ActionController>();
            ctrl.PlayerAnimator = StrokeAnimator(player, head.name, true);
            ctrl.PacketPosObj = head;
            ctrl.SimpleTrail = head.AddComponent<XWeaponTrail>();
            ctrl.DemoPlayer = demoCtrl;
            ctrl.GetDataPlayer = dataCtrl;
            ctrl.Slider = slider;
            ctrl.PlayPausebtn = playPause;
            ctrl.PlayerRotateSet = player.AddComponent<PlayerRotate>();
            playPause.ActionCtrl = ctrl;
            scene.SetActive(true);
        }

        /// <summary>An Animator with one 2 s clip per stroke name; the clip swings the head child through the
        /// stroke's span. Events: TrailPlayStart and TrailPlayStop at the span's ends (when trailEvents) and
        /// HighestPointGet halfway.</summary>
        static Animator StrokeAnimator(GameObject owner, string headPath, bool trailEvents)
        {
            Animator animator = owner.AddComponent<Animator>();
            for (int row = 0; row < ActionController.AniamtionNameArr.Length; row++)
            {
                for (int col = 0; col < ActionController.AniamtionNameArr[row].Length; col++)
                {
                    float start = ActionController.ActionStartPos[row][col];
                    float end = ActionController.ActionEndPos[row][col];
                    AnimatorClip clip = new AnimatorClip
                    {
                        name = ActionController.AniamtionNameArr[row][col],
                        length = StrokeClipLength,
                        curveChild = headPath,
                        curve = StrokeArc(start, end),
                        loopBool = "Repeat",
                    };
                    if (trailEvents)
                    {
                        clip.events.Add(new AnimatorClipEvent(start, "TrailPlayStart"));
                        clip.events.Add(new AnimatorClipEvent(end, "TrailPlayStop"));
                    }
                    clip.events.Add(new AnimatorClipEvent((start + end) * 0.5f, "HighestPointGet"));
                    animator.clips.Add(clip);
                }
            }
            return animator;
        }

        /// <summary>The head on a 1 m arc about the shoulder (0, 1.5, 0), from behind (-1, 1.5, 0) over the top to
        /// the front (1, 1.5, 0): still before the span, then at angle 180° * u² for u = 0..1 across the span
        /// (speeding up, so equal times cover unequal distances), still after it.</summary>
        static Vector3[] StrokeArc(float start, float end)
        {
            Vector3[] keys = new Vector3[StrokeCurveKeys + 1];
            for (int i = 0; i <= StrokeCurveKeys; i++)
            {
                float u = Mathf.Clamp01(((float)i / StrokeCurveKeys - start) / (end - start));
                float angle = Mathf.PI * u * u;
                keys[i] = new Vector3(-Mathf.Cos(angle), 1.5f + Mathf.Sin(angle), 0);
            }
            return keys;
        }
    }
}
