/*
 * Popup describing one world city. Show instantiates it, stores the table row and the server data
 * through SetData, then requests a redraw. CommitData fills the icon, name, region text, loss
 * percentage and the city's buff. Clicking anywhere on the popup closes it.
 */
using UnityEngine;

public class WorldDescPopup : Popup
{

    private UISprite mIcon;
    private UILabel mLbName;
    private UILabel mLbPlace;
    private UILabel mLbLoss;
    private UILabel mLbBuff;
    private UIBuffItemRenderer mBuff;
    private int mColdTime;
    private WorldCityValue mData;
    private XmlBuild mXml;


    protected override void Start()
    {
        mIcon = UnityHelper.GetSprite(transform, "Icon");
        mLbName = UnityHelper.GetLabel(transform, "lbName");
        mLbPlace = UnityHelper.GetLabel(transform, "lbPlace");
        mLbLoss = UnityHelper.GetLabel(transform, "lbLoss");
        mLbBuff = UnityHelper.GetLabel(transform, "lbBuff");
        mBuff = UnityHelper.Get<UIBuffItemRenderer>(transform, "BuffItemRender");

        UIEventListener.Get(gameObject).onClick = (GameObject go) =>
        {
            OnClose();
        };
        base.Start();
    }

    protected override void CommitData()
    {
        mIcon.spriteName = mXml.skin;
        // The icon is moved down by the y of title_pos, e.g. "0_120" lowers it by 120; without
        // exactly two fields it stays where it is.
        Vector3 pos = UnityHelper.GetObject(transform, "Icon").transform.localPosition;
        int offsetY = 0;
        string[] strs = mXml.title_pos.Split('_');
        if (strs.Length == 2)
        {
            offsetY = int.Parse(strs[1]);
        }
        UnityHelper.GetObject(transform, "Icon").transform.localPosition = new Vector3(pos.x, pos.y - offsetY, pos.z);

        mLbName.text = mXml.name;
        // The opening level picks one of four region texts: below 30 gives 0, 30–59 gives 1, 60–79
        // gives 2, and 80 and up gives 3, so level 45 reads place_city1.
        int place = mXml.open_point < 80 ? (mXml.open_point < 60 ? (mXml.open_point < 30 ? 0 : 1) : 2) : 3;
        // The language text holds literal backslash-n pairs, which are turned into line breaks
        // here.
        mLbPlace.text = XmlModel.GetLanguage("place_city" + place).Replace("\\n", "\n");
        mLbLoss.text = XmlModel.GetLanguage("place_binglisunhao") + mXml.loss + "%";
        // An empty buff_id hides the buff widget; otherwise the id is parsed as an int for the
        // widget, with the city's buff_time as its time.
        if (mData.buff_id != string.Empty)
        {
            XmlCityBuff xml = XmlModel.Get<XmlCityBuff>(mData.buff_id);
            mLbBuff.text = "[e02800]" + xml.effect_name + "[-]\n[320000]" + xml.effect_explain + "[-]";
            EquipBuffValue buffValue = new EquipBuffValue();
            buffValue.buff_id = int.Parse(mData.buff_id);
            buffValue.ctime = mData.buff_time;
            mBuff.SetData(buffValue, BuffType.CITY);
        }
        else
        {
            mBuff.gameObject.SetActive(false);
            mLbBuff.text = "[e02800]" + XmlModel.GetLanguage("place_nonebuff") + "[-]";
        }
    }

    public void SetData(XmlBuild xml, WorldCityValue data)
    {
        mData = data;
        mXml = xml;
    }

    public static void Show(XmlBuild xml, WorldCityValue data)
    {
        GameObject go = GameObject.Instantiate(AssetManager.LoadAtModule("WorldDescPopup", "World")) as GameObject;
        PopupManager.AddPopup(go, true, false);
        WorldDescPopup popup = go.GetComponent<WorldDescPopup>();
        popup.SetData(xml, data);
        popup.InvalidNow();
    }
}
