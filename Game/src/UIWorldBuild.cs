/*
 * Shows one city on the world map. The view is hidden for one fixed id and labeled unopened while
 * the user's level is below the city's opening level. Otherwise it is filled from the city's
 * server data: selection marker, owning family emblem, reward box, building sprite, an area
 * background tinted by the owner's color, and a bobbing flag. Clicking the building opens the
 * build menu above the title position, and clicking the box requests that city's war earnings.
 * Positions come from "x_y" strings in the city's table row through GetBuildPos.
 */
using UnityEngine;

public class UIWorldBuild : UIBuild
{
    /// <summary>
    /// True while the flag object is active; CommitData turns it on for a city that opens at
    /// exactly the user's level.
    /// </summary>
    public bool flag { get { return mFlag.activeSelf; } }

    private GameObject mSelect;
    private GameObject mFlag;
    private UIFamilyEM mFamilyEM;
    private UITexture mAreaBack;
    private UISprite mBox;
    private PlaceModel mPlaceModel;
    private CityModel mCityModel;

    protected override void Start()
    {
        mSelect = UnityHelper.GetObject(transform, "Select");
        mFlag = UnityHelper.GetObject(transform, "Flag");
        mFamilyEM = UnityHelper.Get<UIFamilyEM>(transform, "FamilyEM");
        mAreaBack = UnityHelper.Get<UITexture>(transform, "Back");
        mBox = UnityHelper.GetSprite(transform, "Box");
        mPlaceModel = ModelManager.GetModel<PlaceModel>();
        mCityModel = ModelManager.GetModel<CityModel>();

        base.Start();

        UIEventListener.Get(mBuild.gameObject).onClick = OnClickBuild;
        UIEventListener.Get(mBox.gameObject).onClick = OnClickBox;
    }

    protected override void CommitData()
    {
        // CommitData returns here, so nothing below runs for this id, including the name
        // positioning.
        if (mXml.id == 13000001)
        {
            gameObject.SetActive(false);
            return;
        }
        else
        {
            gameObject.SetActive(true);
        }

        UserValue user = GlobalModel.GetUser();
        //显示名字
        if (user.level < mXml.open_point)
        {
            mLbName.text = XmlModel.GetLanguage("com_unopened");
        }
        else if (mData != null)
        {
            WorldCityValue cityData = mData as WorldCityValue;
            //显示选中
            mSelect.SetActive(user.place_id == cityData.place_id);
            // Half the marker's height is added to the title's y, so the marker sits that much
            // above the name.
            int selectY = mSelect.GetComponent<UISprite>().height / 2;
            mSelect.transform.localPosition = GetBuildPos(mXml.title_pos, 0, selectY);
            //显示势力
            if (cityData.family_name != string.Empty)
            {
                mFamilyEM.gameObject.SetActive(true);
                mFamilyEM.SetData(cityData.huid, string.Empty);
                mLbName.text = cityData.family_name + "\n" + mXml.name;
            }
            else
            {
                mFamilyEM.gameObject.SetActive(false);
                mLbName.text = mXml.name;
            }

            if (cityData.award == 1)
                mBox.gameObject.SetActive(true);
            else
                mBox.gameObject.SetActive(false);

            mBuild.spriteName = mXml.skin;
            mBuild.MakePixelPerfect();

            XmlBuild xmlBuild = mCityModel.GetXmlById(mPlaceModel.ownCity.place_id);
            //显示建筑切换小旗子
            if (xmlBuild != null)
            {
                // The flag marks a city that opens at the user's current level and later than the
                // city the user owns; it bobs between y 100 and 70 over one second, back and
                // forth.
                if (user.level == mXml.open_point && xmlBuild.open_point < mXml.open_point)
                {
                    mFlag.SetActive(true);
                    TweenPosition tp = TweenPosition.Begin(mFlag, 1f, new Vector3(mSelect.transform.localPosition.x, 70));
                    tp.from = new Vector3(mSelect.transform.localPosition.x, 100);
                    tp.method = UITweener.Method.EaseInOut;
                    tp.style = UITweener.Style.PingPong;
                }
            }
            else
            {
                mFlag.SetActive(false);
            }
            mAreaBack.mainTexture = AssetManager.LoadTexture(AssetURI.GetBackgroundPath("world_" + cityData.place_id));
            mAreaBack.MakePixelPerfect();
            mAreaBack.transform.localPosition = GetBuildPos(mXml.anim_pos);
            if (cityData.huid != string.Empty)
            {
                // huid is read as three comma-separated fields, and the second keys the color
                // table; any other shape leaves the tint unchanged.
                string[] chars = cityData.huid.Split(',');
                if (chars.Length == 3)
                {
                    XmlWorldColor colorXml = XmlModel.Get<XmlWorldColor>(chars[1]);
                    mAreaBack.color = ColorConfig.HexToRgb(colorXml.color_value);
                }
            }
        }
        //调整建筑名字位置
        mInfo.transform.localPosition = GetBuildPos(mXml.title_pos);
    }

    protected override void OnClickBuild(GameObject go)
    {
        // Without server data the city counts as not yet open; the base click handler runs in both
        // cases.
        if (mData == null)
        {
            LabelAlert.Show(XmlModel.GetLanguage("com_unopened"), null, 1.5f, 888);
        }
        else
        {
            Vector3 v = GetBuildPos(mXml.title_pos);
            BuildMenuPopup.Show(this, v.x, v.y + 20, false);
        }

        base.OnClickBuild(go);
    }

    protected void OnClickBox(GameObject go)
    {
        WorldCityValue cityData = mData as WorldCityValue;
        ModelManager.GetModel<FamilyModel>().nowCityID = cityData.place_id;
        ModelManager.GetModel<FamilyModel>().RequestOpenCityWarEarning(cityData.place_id);
    }

    /// <summary>
    /// Parses "x_y" into a position plus offsets, e.g. "120_-40" with offsetY 15 gives (120, -25);
    /// any other number of fields gives the origin.
    /// </summary>
    protected Vector3 GetBuildPos(string pos, int offsetX = 0, int offsetY = 0)
    {
        string[] strs = pos.Split('_');
        if (strs.Length == 2)
        {
            return new Vector3(int.Parse(strs[0]) + offsetX, int.Parse(strs[1]) + offsetY);
        }

        return Vector3.zero;
    }
}
