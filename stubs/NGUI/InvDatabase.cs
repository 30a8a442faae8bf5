// Stand-in for NGUI's example InvDatabase (NGUI is not available here): the item kinds of one database;
// an item ID is (databaseID << 16) | id16.
using System.Collections.Generic;
using UnityEngine;

public class InvDatabase : MonoBehaviour
{
    static readonly List<InvDatabase> mList = new List<InvDatabase>();

    public int databaseID = 0;
    public List<InvBaseItem> items = new List<InvBaseItem>();

    // The databases enabled in the scene, in the order they came alive.
    public static List<InvDatabase> list
    {
        get
        {
            mList.RemoveAll(db => db == null);
            return mList;
        }
    }

    void OnEnable()
    {
        if (!mList.Contains(this)) mList.Add(this);
    }

    void OnDisable()
    {
        mList.Remove(this);
    }

    InvBaseItem GetItem(int id16)
    {
        for (int i = 0; i < items.Count; ++i)
        {
            if (items[i] != null && items[i].id16 == id16) return items[i];
        }
        return null;
    }

    public static InvBaseItem FindByID(int id)
    {
        int dbID = id >> 16;
        List<InvDatabase> dbs = list;
        for (int i = 0; i < dbs.Count; ++i)
        {
            if (dbs[i].databaseID == dbID) return dbs[i].GetItem(id & 0xFFFF);
        }
        return null;
    }
}
