// The racket views (racket, recket, recketnew): the app's receiver, alive from the start, and the view,
// wired under an inactive root that comes alive at the first frames, as when the app sends its data first.
using UnityEngine;
using Xft;

namespace Example
{
    public static partial class Scenes
    {
        // The TestSendMsgBtn presets, plus 7 for an unlisted number; each button is named "TestBtn" + preset.
        static readonly int[] TestPresets = { 0, -1, 1, 2, 3, 4, 5, 10, 11, 12, 13, 14, 7 };

        /// <summary>The racket view with SingleRecketController (racket), RecketController (recket)
        /// or SingleRecketControllerNew (recketnew).</summary>
        static void BuildRacket(string scene, Host host)
        {
            // A fresh player holds no practice data yet.
            MsgReceiver.PraticeData = string.Empty;
            // This root is switched on at once with MsgReceiver and MessengerHelper. The View root
            // stays off until the first frames command.
            GameObject receiver = Root("MsgReceiver");
            receiver.AddComponent<MsgReceiver>();
            receiver.AddComponent<MessengerHelper>();
            receiver.SetActive(true);

            GameObject prefabs = Root("Prefabs");
            GameObject keyPoint = Make("KeyPoint", prefabs);
            // Each prefab's TextMesh is on the prefab object itself and is wired into its script.
            keyPoint.AddComponent<KeyPoint>().SpeedText = keyPoint.AddComponent<TextMesh>();
            GameObject angelText = Make("AngelText", prefabs);
            angelText.AddComponent<AngelText>().Text3D = angelText.AddComponent<TextMesh>();

            GameObject view = Root("View");
            Make("Camera", view, new Vector3(0, 0.3f, -3)).AddComponent<Camera>();
            // The hierarchy is RecketController > RotateRoot > Hand and RacketParent. Under
            // RacketParent sit Racket > RacketHead and DemoMove > DemoMoveRacket > DemoMoveHead.
            GameObject controller = Make("RecketController", view);
            GameObject rotateRoot = Make("RotateRoot", controller);
            GameObject hand = Make("Hand", rotateRoot);
            GameObject racketParent = Make("RacketParent", rotateRoot);
            GameObject racket = Make("Racket", racketParent);
            // The head is 0.6 above the racket, and the demo head repeats the same offset on its
            // own racket.
            GameObject head = Make("RacketHead", racket, new Vector3(0, 0.6f, 0));
            XWeaponTrail trail = head.AddComponent<XWeaponTrail>();
            GameObject demo = Make("DemoMove", racketParent);
            GameObject demoRacket = Make("DemoMoveRacket", demo);
            GameObject demoHead = Make("DemoMoveHead", demoRacket, new Vector3(0, 0.6f, 0));

            AnimationController anim = Make("AnimationController", view).AddComponent<AnimationController>();
            GameObject slider = Make("Slider", view);
            anim.Slider = slider.AddComponent<UISlider>();
            // The slider starts at 0 and the button sprite at "Play". The two scripts are wired
            // both ways through anim.
            anim.Slider.value = 0;
            slider.AddComponent<ScrollBarBtn>().AniamtionCtrl = anim;
            GameObject button = Make("PlayPauseBtn", view);
            anim.PlayPauseBtn = button.AddComponent<SingleRecketPlayPauseBtn>();
            anim.PlayPauseBtn.AnimtionCtrl = anim;
            anim.PlayPauseBtn.BntBmp = button.AddComponent<UISprite>();
            anim.PlayPauseBtn.BntBmp.spriteName = "Play";
            anim.RecketController = controller;

            SingleRecketRotate rotate = Make("RotateArea", view).AddComponent<SingleRecketRotate>();
            rotate.RotateObj = rotateRoot;
            // The rotate area turns RotateRoot around the racket.
            rotate.AroundObj = racket;
            rotate.AniamtionCtrl = anim;
            foreach (int preset in TestPresets)
            {
                Make("TestBtn" + preset, view).AddComponent<TestSendMsgBtn>().MyMsg = preset;
            }

            // Any scene name other than "racket" or "recket" gets SingleRecketControllerNew.
            if (scene == "racket")
            {
                SingleRecketController c = controller.AddComponent<SingleRecketController>();
                c.SimpleTrail = trail;
                c.RecketObj = racket;
                c.DemoMoveObj = demo;
                c.RecketDemoMoveObj = demoRacket;
                c.RecketDemoMoveEndObj = demoHead;
                c.KeyPointObj = keyPoint;
                // The key point spans from the racket to its head, the same object later given as
                // endPoint.
                c.KeyPintStartPos = racket;
                c.KeyPointEndPos = head;
                // Both hit tips start inactive.
                c.HitPointTip = Make("HitPointTip", view);
                c.HitPointTip.SetActive(false);
                c.HitPointTip2 = Make("HitPointTip2", view);
                c.HitPointTip2.SetActive(false);
                c.AngelTextTrans = angelText.transform;
                c.LineMaterial = new Material { name = "LineMaterial" };
                c.AnimationCtrl = anim;
                c.HandObj = hand;
                c.InfoSpeedText = Make("InfoSpeedText", view).AddComponent<TextMesh>();
                c.InfoAngleText = Make("InfoAngleText", view).AddComponent<TextMesh>();
                // Direction has its own LineRenderer, plus two child LineRenderers for left and
                // right.
                c.direction = Make("Direction", view);
                c.direction.AddComponent<LineRenderer>();
                Make("DirectionLeft", c.direction).AddComponent<LineRenderer>();
                Make("DirectionRight", c.direction).AddComponent<LineRenderer>();
                c.endPoint = head;
                c.Mesh = Make("Mesh", view);
                c.Mesh.AddComponent<MeshFilter>();
                c.Mesh.AddComponent<RecordMesh>();
            }
            else if (scene == "recket")
            {
                RecketController c = controller.AddComponent<RecketController>();
                c.SimpleTrail = trail;
                c.RotateCtrl = rotate;
                c.RecketObj = racket;
                c.DemoMoveObj = demo;
                c.DemoMoveObj2 = demoRacket;
                c.AnimationCtrl = anim;
                c.HandObj = hand;
            }
            else
            {
                SingleRecketControllerNew c = controller.AddComponent<SingleRecketControllerNew>();
                c.SimpleTrail = trail;
                c.RotateCtrl = rotate;
                c.RecketObj = racket;
                c.DemoMoveObj = demo;
                c.DemoMoveObj2 = demoRacket;
                c.AnimationCtrl = anim;
                c.HandObj = hand;
            }
            // The view stays inactive until Host.Frames switches it on.
            host.Pending = view;
        }
    }
}
