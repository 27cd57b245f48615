/*
 * Renders one channel entry in a list. CommitData maps the bound ChannelValue to a state sprite, a
 * name, an optional New or Hot flag and a background sprite. A click reports the entry as Selected
 * only when its state is positive.
 */
using UnityEngine;

public class UIChannelItemRenderer : UIItemRenderer
{
    public GameObject select;
    public UILabel label;
    public UILabel lbFlag;
    public UISprite normal;
    public UISprite state;

    /// <summary>
    /// Indexed by the channel's flag: 0 shows nothing, 1 shows New and 2 shows Hot.
    /// </summary>
    public static string[] FLAG = new string[] { string.Empty, "[88ffff]New[-]" , "[ffff00]Hot[-]" };

    void OnClick()
    {
        if (val.state > 0 && eventHandler != null)
        {
            eventHandler("Selected", mData);
        }
    }

    public ChannelValue val
	{
		get { return mData as ChannelValue; }
	}

    protected override void CommitData()
	{
        if (val != null)
        {
            state.spriteName = "c_" + val.state;
            label.text = val.name;
            
            lbFlag.transform.parent.gameObject.SetActive(val.state > 0 && val.flag > 0);
            lbFlag.text = FLAG[val.flag];

            normal.spriteName = val.state <= 0 ? "b" : "a";
        }
    }
}
