using UnityEngine;

public class GeneralsNewStarUpSuccessPopup : Popup
{
    /// <summary>
    /// Single shared popup; Show reuses it while set, and closing clears it so the next Show builds
    /// a fresh one.
    /// </summary>
    private static GeneralsNewStarUpSuccessPopup mInstance;

    private UILabel mLblTitle;
    private UILabel mLblTips;
    private UIGrid mGridArmySkill;
    private UIGeneralsHeroArmySkillItemRenderer[] mHeroArmySkillItems;

    private HeroValue mData;
    private TypeEventHandler mHandler;

    protected override void Start()
    {
        mLblTitle = UnityHelper.GetLabel(transform, "Title");
        mLblTips = UnityHelper.GetLabel(transform, "Tips");

        mLblTitle.text = XmlModel.GetLanguage("generals_shengxingchenggong");
        mLblTips.text = XmlModel.GetLanguage("generals_shuxingtigao");
        UnityHelper.GetLabel(transform, "CloseTips").text = XmlModel.GetLanguage("generals_dianjiguanbi");
       
        mGridArmySkill = UnityHelper.Get<UIGrid>(transform, "ArmySkillGrid");
        // Collects every skill renderer under the grid once; CommitData later fills exactly these.
        mHeroArmySkillItems = mGridArmySkill.GetComponentsInChildren<UIGeneralsHeroArmySkillItemRenderer>();

        // A click anywhere on the popup's root object closes it.
        UIEventListener.Get(this.gameObject).onClick = OnClickClose;

        base.Start();
    }

    protected override void CommitData()
    {
        // With no hero assigned, the renderers keep whatever data they already had.
        if (mData != null)
        {
            foreach (UIGeneralsHeroArmySkillItemRenderer item in mHeroArmySkillItems)
            {              
                item.Data = mData;
                // Each renderer gets the same hero and reports clicks back through handler with
                // its index.
                item.eventHandler = handler;                       
            }
        }
    }

    private void handler(string type, object data)
    {
        // The event data is a 1-based skill position. For example, index 2 matches j = 1, so it
        // reads Army_skills[1] and passes index 1 to the preview.
        int index = (int)data;
        HeroValue mHero = mData;
        XmlHero xmlheros = XmlModel.Get<XmlHero>(mHero.hero_id);
        for (int j = 0; j < xmlheros.Army_skills.Length; j++)
        {
            // An index outside 1 to Army_skills.Length matches no j, so no preview opens.
            if (j + 1 == index)
            {
                GeneralsHeroArmySkillStarValueItemValue value = new GeneralsHeroArmySkillStarValueItemValue();
                value.hero = mHero;
                value.effect_type = int.Parse(xmlheros.Army_skills[j]);
                value.index = index - 1;
                GeneralsHeroArmySkillPreviewPopup.Show(value, gameObject.transform);
            }
        }
    }

    private void OnClickClose(GameObject go)
    {
        // Clearing the static reference makes the next Show load and instantiate the prefab again.
        mHandler = null;
        mInstance = null;
        mData = null;

        PopupManager.RemovePopup(gameObject, true);
    }

    public static void Show(HeroValue hero, TypeEventHandler handler = null, Transform parent = null)
    {
        // The prefab is only loaded when no popup is open. Otherwise the existing one just gets
        // the new hero and handler.
        if (mInstance == null)
        {
            GameObject mPrefab = AssetManager.LoadAtModule("GeneralsNewStarUpSuccessPopup", "Generals");
            GameObject instance = GameObject.Instantiate(mPrefab) as GameObject;

            PopupManager.AddPopup(instance, true, true, parent);
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localScale = Vector3.one;
            mInstance = instance.GetComponent<GeneralsNewStarUpSuccessPopup>();
        }
        mInstance.mData = hero;
        mInstance.mHandler = handler;
        mInstance.InvalidNow();
    }
}
