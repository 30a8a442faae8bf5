// Stand-in for NGUI's example InvBaseItem (NGUI is not available here): an item kind kept in an InvDatabase.
using UnityEngine;

[System.Serializable]
public class InvBaseItem
{
    public enum Slot { None, Weapon, Shield, Body, Shoulder, Bracers, Boots, Trinket, _LastDoNotUse }

    public int id16;
    public string name;
    public Slot slot = Slot.None;
    public int minItemLevel = 1;
    public int maxItemLevel = 50;
    // Prefab shown at the matching InvAttachmentPoint while the item is equipped.
    public GameObject attachment;
}
