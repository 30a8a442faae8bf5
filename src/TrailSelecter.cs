/*
 * Offers every texture under the Resources folder TrailTexture as a trail choice. Awake loads them
 * and registers two Messenger listeners; Start then fills the scroll list with one item per
 * texture. TrailSelecterPageShow slides the page to one of two positions over 0.3 seconds, and a
 * SetTrailTexture broadcast puts the chosen texture on the trail's material.
 */
using UnityEngine;
using System.Collections.Generic;
using Xft;

public class TrailSelecter : MonoBehaviour
{
    public List<Texture> AllTextures;
    public GameObject SelecterPage;
    public ScrollListSingleItemPage ScrollList;
    public GameObject[] ScrollListShowHidePos;
    public XWeaponTrail TrailObj;
    void Awake()
    {
        Messenger.AddListener<bool>("TrailSelecterPageShow", TrailSelecterPageShow);
        Messenger.AddListener<Texture>("SetTrailTexture", SetTrailTexture);
        AllTextures = new List<Texture>(Resources.LoadAll<Texture>("TrailTexture/"));
    }

    void Start()
    {
        Init();
    }
    void OnDestroy()
    {
        try
        {
            Messenger.RemoveListener<bool>("TrailSelecterPageShow", TrailSelecterPageShow);
            Messenger.RemoveListener<Texture>("SetTrailTexture", SetTrailTexture);
        }
        catch{}
    }

    void Init()
    {
        ScrollList.PageInit<Texture>(AllTextures);
    }
    /// <summary>
    /// 轨迹选中 Page显示
    /// </summary>
    /// <param name="_show"></param>
    public void TrailSelecterPageShow(bool _show)
    {
        // Index 1 is the shown position and 0 the hidden one, so ScrollListShowHidePos needs at
        // least two entries.
        int showOrHide = _show ? 1 : 0;
        TweenPosition.Begin(SelecterPage, 0.3f, ScrollListShowHidePos[showOrHide].transform.localPosition);
    }

    void SetTrailTexture(Texture _t)
    {
        TrailObj.MyMaterial.mainTexture = _t;
    }
}
