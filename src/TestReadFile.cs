using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 测试读取加载本地外部文件
/// </summary>
public class TestReadFile : MonoBehaviour
{
    public string filePath;
    public string result = string.Empty;
    #region 读取轨迹
    public void ReadTrail(string _name, Material _material)
    {
        filePath = "file://" + Path.Combine(Application.streamingAssetsPath, "Trails");
        filePath = Path.Combine(filePath, _name);
        StartCoroutine(ReadTrail(_material));
    }
    IEnumerator ReadTrail(Material _material)
    {
        Debug.Log(filePath);
        WWW www = new WWW(filePath);
        yield return www;//协程机制下载资源
        if (www.isDone && www.error == null)
        {
            if (www != null)
            {
                _material.mainTexture = www.texture;
            }
        }
        else
        {
            // On failure, the error is broadcast to listeners and the material keeps its old
            // texture.
            Messenger.Broadcast<string>("ReadTrailError",www.error);
            Debug.LogError(www.error);
        }
        www.Dispose();
    }
    #endregion
}
