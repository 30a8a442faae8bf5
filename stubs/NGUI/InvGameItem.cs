// Stand-in for NGUI's example InvGameItem (NGUI is not available here): one item instance of an InvBaseItem.
public class InvGameItem
{
    public enum Quality { Broken, Cursed, Damaged, Worn, Sturdy, Polished, Improved, Crafted, Superior, Enchanted, Epic, Legendary }

    public Quality quality = Quality.Sturdy;
    public int itemLevel = 1;

    int mBaseItemID;
    InvBaseItem mBaseItem;

    public InvGameItem(int id, InvBaseItem bi)
    {
        mBaseItemID = id;
        mBaseItem = bi;
    }

    public int baseItemID { get { return mBaseItemID; } }

    // The item kind; looked up by ID when none was given.
    public InvBaseItem baseItem
    {
        get
        {
            if (mBaseItem == null) mBaseItem = InvDatabase.FindByID(mBaseItemID);
            return mBaseItem;
        }
    }

    public string name
    {
        get { return baseItem != null ? quality + " " + baseItem.name : null; }
    }
}
