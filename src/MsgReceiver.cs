using UnityEngine;

/// <summary>
/// Sits on the object named "MsgReceiver" and takes the phone app's messages. The app sends every
/// argument as text, so each method parses its own, then passes it on as a Messenger broadcast.
/// </summary>
public class MsgReceiver : MonoBehaviour
{
    // The last practice data sent; a view that starts later replays it in its Start.
    public static string PraticeData = string.Empty;

    void U3dGetPracticeData(string data)
    {
        PraticeData = data;
        Messenger.Broadcast<string>("GetPraticeData", data);
    }

    void U3dSingleShowKeyPoint(string show)
    {
        Messenger.Broadcast<bool>("SingleSetShowKeyPoints", show == "true");
    }

    void U3dSingleShowHeightAngle(string index)
    {
        Messenger.Broadcast<int>("SingleShowHeightestPointAngel", int.Parse(index));
    }

    void U3dSingleShowHitPoint(string index)
    {
        Messenger.Broadcast<int>("ShowHitPoint", int.Parse(index));
    }

    void U3dSetTrailMaxSpeed(string max_speed)
    {
        Messenger.Broadcast<int>("SetTrailMaxSpeed", int.Parse(max_speed));
    }

    // "index,r,g,b,a"; the listener checks the fields.
    void U3dSetTrailSpeedColor(string color_text)
    {
        Messenger.Broadcast<string>("SetTrailSpeedColor", color_text);
    }

    void U3dSetLanguage(string language)
    {
        SystemSetting.SystemLanguage = int.Parse(language);
    }

    // Back to the app: the data is dropped and the Unity player unloaded.
    void U3dReturnToMain()
    {
        PraticeData = string.Empty;
        Application.Unload();
    }
}
