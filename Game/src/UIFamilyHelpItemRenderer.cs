/*
 * In Start, loads the FamilyHelpItemRenderer prefab from the Family module, places it as a child
 * at the local origin with unit scale, and keeps its UIHeroItemRenderer. CommitData applies no
 * data.
 */
using UnityEngine;

public class UIFamilyHelpItemRenderer : UIItemRenderer
{
    private UIHeroItemRenderer mHeroItem;
    protected override void Start()
    {
        GameObject go = AssetManager.LoadAtModule("FamilyHelpItemRenderer", "Family");
        GameObject obj = GameObject.Instantiate(go) as GameObject;
        obj.transform.parent = transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = new Vector3(0, 0);
        mHeroItem = obj.GetComponent<UIHeroItemRenderer>();
        base.Start();
    }

    protected override void CommitData()
    {
    }
}
