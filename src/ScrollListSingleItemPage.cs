/*
 * Builds a page of list items from data: PageInit drops the previous items, creates one item per
 * element under GridObj and hands each element to that item by a SendMessage call to its Init
 * method. A coroutine then lays the grid out and turns UICenterOnChild on for one fixed step so
 * the view snaps to a child, then off again. allTransform tracks the created items so the next
 * PageInit can destroy them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 普通List 单页
/// </summary>
public class ScrollListSingleItemPage : MonoBehaviour
{
    public Transform PageItem;
    public UIGrid GridObj;
    public UICenterOnChild UICenter;
    List<Transform> allTransform;
    void Awake()
    {
        allTransform = new List<Transform>();
    }
    #region Method
    /// <typeparam name="T">传入的参数需要跟item对应设置 
    /// Init(GameObject game_obj)
    /// </typeparam>
    /// <param name="page_info">用一个表格式的数据结构装载</param>
    public void PageInit<T>(List<T> page_info)
    {
        // Earlier items are destroyed and forgotten first, so the page ends up with exactly
        // page_info.Count items; an empty list leaves an empty grid.
        ClearAllTransform();
        int pageLength = page_info.Count;
        Transform tran = null;
        //章节信息
        for (int i = 0; i < pageLength; i++)
        {
            tran = CreateObject();
            // SendMessage requires a receiver by default, so the item prefab needs a component
            // with an Init method that takes a T.
            tran.SendMessage("Init", page_info[i]);
        }
        StartCoroutine(RefreshScrollView());
    }

    IEnumerator RefreshScrollView()
    {
        GridObj.enabled = true;
        GridObj.Reposition();
        UICenter.enabled = true;
        yield return new WaitForFixedUpdate();
        UICenter.enabled = false;
    }
    #endregion

    void ClearAllTransform()
    {
        for (int i = 0; i < allTransform.Count; i++)
        {
            if (allTransform[i] != null)
            {
                // Destroy waits for the end of the frame; taken off the grid now, the old item is
                // not laid out by this frame's Reposition.
                allTransform[i].parent = null;
                GameObject.Destroy(allTransform[i].gameObject);
            }
            else
            {
                allTransform.RemoveAt(i);
                i--;
            }
        }
        allTransform.Clear();
    }
    Transform CreateObject()
    {
        Transform tran = null;
        for (int i = 0; i < allTransform.Count; i++)
        {
            if (allTransform[i] != null && !allTransform[i].gameObject.activeSelf)
            {
                allTransform[i].gameObject.SetActive(true);
                tran = allTransform[i];
                break;
            }
        }
        if (tran == null)
        {
            tran = Instantiate(PageItem);
            tran.parent = GridObj.transform;
            tran.localScale = Vector3.one;
            tran.localPosition = Vector3.zero;
            allTransform.Add(tran);
        }
        return tran;
    }
}
