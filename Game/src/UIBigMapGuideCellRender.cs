/*
 * Draws one cell of the big-map guide from a number code: a castle with fire, a resource sprite, a
 * plain cell sprite or a monster animation.
 */
using UnityEngine;

public class UIBigMapGuideCellRender : UIItemRenderer
{
	//单元格
	private UISprite mCell;
	
	//图片
	private UISprite mSprite;
	
	//怪兽动画
	private UISpriteAnimation mMonsterAnimation;
	
	protected override void Start()
	{
		mCell = UnityHelper.GetSprite(transform,"Cell");
		mSprite = UnityHelper.GetSprite(transform,"Sprite");
		mMonsterAnimation = UnityHelper.Get<UISpriteAnimation>(transform,"Animation");
		base.Start();
	}
	
    protected override void CommitData()
    {
		// The text of mData must be an integer, otherwise int.Parse throws.
		int type = int.Parse(mData.ToString());
		
		if(type == 0)
		{
			mSprite.gameObject.SetActive(true);
			mMonsterAnimation.gameObject.SetActive(false);
			mSprite.spriteName = "castle_1";
			mSprite.transform.localPosition = new Vector3(9,12);
			mSprite.MakePixelPerfect();
			
			// Only code 0 adds a fire animation child, scaled by 2 and placed above the castle.
			GameObject prefabFire = AssetManager.Load(AssetURI.GetAnimationPath("BigMap","Fire"));
			GameObject fire = NGUITools.AddChild(gameObject,prefabFire);
			fire.transform.localScale = new Vector3(2,2);
			fire.transform.localPosition = new Vector3(0,70);
		}
		else if(type<6)
		{
			// Codes below 6, other than 0, use the "res_" sprite of that number.
			mSprite.gameObject.SetActive(true);
			mMonsterAnimation.gameObject.SetActive(false);
			mSprite.spriteName = "res_" + type;
			mSprite.transform.localPosition = Vector3.zero;
			mSprite.MakePixelPerfect();
		}
		else if(type>30)
		{
			// Codes above 30 load the monster atlas numbered code minus 30, so 33 loads monster_3.
			mSprite.gameObject.SetActive(false);
			mMonsterAnimation.gameObject.SetActive(true);
			
			string path = AssetURI.GetAnimationPath("BigMap","monster_" + (type - 30));
			UIAtlas atlas = AssetManager.Load<UIAtlas>(path);
			
			mMonsterAnimation.GetComponent<UISprite>().atlas = atlas;
			mMonsterAnimation.namePrefix = "fore_stand_";
			mMonsterAnimation.ResetToBeginning();
		}
		else
		{
			// Codes 6 to 30 use the "cell_" sprite of that number.
			mSprite.gameObject.SetActive(true);
			mMonsterAnimation.gameObject.SetActive(false);
			mSprite.spriteName = "cell_" + type;
			mSprite.transform.localPosition = Vector3.zero;
			mSprite.MakePixelPerfect();
		}
    }
}
