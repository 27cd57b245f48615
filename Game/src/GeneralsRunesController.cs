/*
 * Drives a Unity panel that shows one hero's attributes, equipped runes and rune suit bonuses,
 * plus a scrolling list of hero heads for choosing the hero. Start subscribes to model
 * notifications and caches the labels, the six rune slots and the three suit slots. It then splits
 * GlobalModel.FuWens into unequipped and equipped lists and renders the selected hero. Rendering
 * runs a fixed chain: base stats, slot icons, per-rune bonuses, suit bonuses, bonus labels,
 * fighting force. The static HeroRunesAttributeAdd separately totals a hero's rune bonuses by
 * yhnum for the fighting-force formula. OnDestroy removes the three observers added in Start.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class GeneralsRunesController : Controller {
	public GeneralsModel mModel;
	public GlobalModel mGlobalModel;
	
	public UIListContent mHeadListContent;
	
	public UILabel[] mLblHeroInfo;
	public UILabel[] mLblHeroInfoAdd;
	public UILabel[] mLblHeroInfoNum;
	public UILabel mLblFightingForce;

	public UILabel mLblHeroInfoTitle;
	/// <summary>
	/// mHeroAttribute holds the ten base values in HeroAttribute order; mHeroAddAttribute holds raw
	/// rune and suit bonuses indexed by XmlRunesAttribute.num. Both are reallocated on every hero
	/// refresh.
	/// </summary>
	public int[] mHeroAttribute;
	public int[] mHeroAddAttribute;
	//===============
	public UILabel mLblRunesInfoTitle;
	public GameObject[] mRunes;
	public GameObject[] mSprRunesIcon;
	public UISprite[] mRunesIcon;
	public GameObject mRunesBg;
	
	/// <summary>
	/// Rune in each of the six slots, indexed by runes_position - 1; an empty slot stays null.
	/// </summary>
	public StoneFuInfoVOListValue[] mRunesSpr;
	//===============
	public UILabel mLblTitle;
	public UISprite[] mSprRunesSuit;
	public UILabel[] mLblSuitInfo;
	public UILabel[] mLblSuitInfoNum;
	/// <summary>
	/// Index i names attribute i: it matches mHeroAttribute[i] and the label path
	/// "HeroInfo/Lbl(i+1)".
	/// </summary>
	public static string[] HeroAttribute = new string[] {
		"generalsHeroPopu_physicalAttack1",
		"generalsHeroPopu_physicalDefense1",
		"generalsHeroPopu_spellAttack1",
		"generalsHeroPopu_spellDefense1",
		"generalsHeroPopu_soldiersMax1",
		"generalsHeroPopu_hit1",
		"generalsHeroPopu_dodge1",
		"generalsHeroPopu_crit1",
		"generalsHeroPopu_counterAttack1",
		"generalsHeroPopu_hero_attribute_crit_coefficient1"
	};
	public float hero_panel_crit_coefficient = 200f;
	
	
	/// <summary>
	/// 计算当前将所有符石的属性加成(返回值值以[0]***.[1***]***.[2***]***.[3***][4]***[5***][6***][7***][8**][9*]排列)
	/// </summary>
	/// <returns>The runes attribute add.</returns>
	/// <param name="heroId">Hero identifier.</param>
	public static float[] HeroRunesAttributeAdd(int heroId)
	{
		
		// Bonuses are keyed by yhnum - 1, and yhnum 0 means the attribute is not counted. For
		// example, a main attribute with yhnum 3 and value 150 adds 150 to num[2].
		float[] num = new float[10];
		List<StoneFuInfoVOListValue> list = ModelManager.GetModel<GlobalModel>().FuWens; 
		List<StoneFuInfoVOListValue> newList = new List<StoneFuInfoVOListValue>();


		for (int i =0; i <list.Count;i++)
		{
			// Only runes whose heroid equals the given id count; UpdateData treats heroid 0 as not
			// equipped.
			if(list[i].heroid == heroId)
			{
				XmlRunesAttribute xml_main = (XmlRunesAttribute)XmlModel.Get("XmlRunesAttribute", list[i].att.main.attribute_type);
				int a = xml_main.yhnum;
				if(a != 0)
				{
					num[a-1] += list[i].att.main.attribute_val;
				}

				if(list[i].att.two != null)
				{
					for (int h = 0; h <list[i].att.two.Length;h++)
					{
						XmlRunesAttribute xml_two = (XmlRunesAttribute)XmlModel.Get("XmlRunesAttribute", list[i].att.two[h].attribute_type);
						int b = xml_two.yhnum;
						if(b != 0)
						{
							num[b-1] += list[i].att.two[h].attribute_val;
						}
					}

				}
				newList.Add(list[i]);
			}

		}

		// Counts equipped runes per belong_suit. The first rune reuses the pre-built sui; later
		// runes either raise an existing count or start a new entry.
		List<GeneralsRunesEquipSuit> suitList = new List<GeneralsRunesEquipSuit>();
		GeneralsRunesEquipSuit sui = new  GeneralsRunesEquipSuit();
		for(int j =0; j <newList.Count;j++)
		{
			if(j==0)
			{
				sui.runesNum = 1;
				XmlRunesEquip xmlRunesEquip = (XmlRunesEquip)XmlModel.Get("XmlRunesEquip",newList[j].itemid);
				sui.runesSuitId = xmlRunesEquip.belong_suit;
				suitList.Add(sui);
			}
			else
			{
				GeneralsRunesEquipSuit runSuit = null ;
				XmlRunesEquip xmlRunesEquip = (XmlRunesEquip)XmlModel.Get("XmlRunesEquip",newList[j].itemid);
				int suitId = xmlRunesEquip.belong_suit;
				// The scan does not stop at a match, but each suit id is added only once, so at
				// most one entry can match.
				for(int k =0;k<suitList.Count;k++)
				{
					if(suitList[k].runesSuitId == suitId){
						runSuit = suitList[k];
					}
				}

				if(runSuit !=null)
				{
					runSuit.runesNum ++;
				}
				else
				{

					sui = new  GeneralsRunesEquipSuit();
					sui.runesNum = 1;
					XmlRunesEquip xml = (XmlRunesEquip)XmlModel.Get("XmlRunesEquip",newList[j].itemid);
					sui.runesSuitId = xml.belong_suit;
					suitList.Add(sui);
				}


			}
		}

		// A suit adds its value only once its rune count reaches the table's combination. For
		// example, three runes of a suit needing 2 add the value once.
		for(int j =0;j<suitList.Count; j ++)
		{

			XmlRunesSuit _xml = (XmlRunesSuit)XmlModel.Get("XmlRunesSuit", suitList[j].runesSuitId);
			if(suitList[j].runesNum >= _xml.combination)
			{
				XmlRunesAttribute xmlRunesAttribute = (XmlRunesAttribute)XmlModel.Get("XmlRunesAttribute", _xml.attribute_type);
				int a = xmlRunesAttribute.yhnum;
				num[a-1] += _xml.value;
			}
			
		}

		// Converts thousandths to fractions for indices 0–8, so 150 becomes 0.15. Index 9 keeps
		// its raw value because UpdataFightingForceNum passes mR[9] straight to MathSLG.Power.
		for(int i =0;i<10;i++)
		{
			if(i == 9) continue;
			num[i] /= 1000;
		}
		return num;
	}

	
	/// <summary>
	/// Colour bands by level: below 3, 3–5, 6–8, 9–11, 12–14, and 15 or more. Level 7 falls in the
	/// 6–8 band. The initial value equals the last band and is always overwritten. UpdataRunesSuit
	/// passes 15 to get the top colour.
	/// </summary>
	public static Color RunesColor(int level)
	{
		Color c = new Color(245f/255f,32f/255f,32f/255f);
		if(level<3)
		{
			 c = new Color(240f/255f,234f/255f,234f/255f);
		}
		else if( level < 6)
		{
			 c = new Color(47f/255f,221f/255f,39f/255f);
		}
		else if( level < 9)
		{
			c = new Color(26f/255f,187f/255f,202f/255f);
		}
		else if( level < 12)
		{
			c = new Color(202f/255f,26f/255f,197f/255f);
		}
		else if( level < 15)
		{
			c = new Color(245f/255f,170f/255f,36f/255f);
		}
		else{
			c = new Color(245f/255f,32f/255f,32f/255f);
		}


		return c;
	}
	/// <summary>
	/// UI界面
	/// </summary>
	private UISprite mListUp;	//	左右箭头
	private UISprite mListDown;
	/// <summary>
	/// The head list's panel x position is compared against this value. Below it, the left arrow
	/// shows.
	/// </summary>
	private float mTopNum = 14;

    /// <summary>
    /// Order matters here. UpdateData must fill mModel.mListAllEquipRunes before the first hero
    /// render, because UpdataRunesInfoIcon reads that list. The label and slot arrays must also
    /// exist before any render writes to them.
    /// </summary>
    protected override void Start()
    {

        mModel = ModelManager.GetModel<GeneralsModel>();
		mModel.AddObserver("OpenHeroDetail",new NotificationObserver(this.OpenHeroDetail));
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		// Feeds the hero list data before mHeroCollection is read below.
		mGlobalModel.setHeroListData(mGlobalModel.Heros);
		mGlobalModel.AddObserver("Get_runes_list",new NotificationObserver(this.UpdateData));
		mModel.AddObserver ("Update_hero_runes_info",new NotificationObserver (this.UpdataHeroInfo));
			
		
		PanelCuesArrow();
		mHeadListContent = UnityHelper.GetObject (this.transform, "HeadScrollView/ListContent").GetComponent <UIListContent>();
		mHeadListContent.ItemRenderer = AssetManager.LoadAtModule("GeneralHeadItemRenderer","Generals");
		mHeadListContent.eventHandler = new TypeEventHandler (this.OnClickHead);
		mHeadListContent.transform.parent.GetComponent<UIScrollView>().onStoppedMoving = RefreshListPanelCuesArrow;
	
		// With no hero selected yet, the first head is flagged as selected. The isLight and
		// isTraning flags on every head are cleared.
		for (int i = 0; i< mGlobalModel.mHeroCollection.Count; i++) {
			if(mGlobalModel.selectHero==null && i == 0){

				(mGlobalModel.mHeroCollection [i] as GeneralsItemValue).isSelected = true;
			}
			(mGlobalModel.mHeroCollection[i] as GeneralsItemValue).isLight=false;
			(mGlobalModel.mHeroCollection[i] as GeneralsItemValue).isTraning = false;


		}
		// Assigning DataProvider hands the prepared collection to the list for rendering.
		mHeadListContent.DataProvider = mGlobalModel.mHeroCollection;


		//============

		mLblHeroInfo = new UILabel[10];
		mLblHeroInfoAdd = new UILabel[10];
		mLblHeroInfoNum = new UILabel[10];
	
		// Each row i has a name label "Lbl(i+1)", a bonus child "LblAdd(i+1)" and a value child
		// "Lbl(i+1)Num".
		for(int i=0;i<10;i++)
		{
			mLblHeroInfo[i] = UnityHelper.GetLabel(this.transform,"HeroInfo/Lbl"+(i+1));
			mLblHeroInfoAdd[i] = UnityHelper.GetLabel(mLblHeroInfo[i], "LblAdd"+(i+1));
			mLblHeroInfoNum[i] = UnityHelper.GetLabel(mLblHeroInfo[i], "Lbl"+(i+1)+"Num");
		}
		mLblFightingForce = UnityHelper.GetLabel(this.transform,"HeroInfo/LblFightingForce");
		
		mLblHeroInfoTitle = UnityHelper.GetLabel(this.transform,"HeroInfo/LblTitle");
		mLblHeroInfoTitle.text = XmlModel.GetLanguage("generalsHeroPopu_runes_hero_info_title");
		mHeroAttribute = new int[10];
		mHeroAddAttribute = new int[10];

		//============
		mLblRunesInfoTitle = UnityHelper.GetLabel(this.transform,"RunesInfo/LblTitle");
		mLblRunesInfoTitle.text = XmlModel.GetLanguage("generalsHeroPopu_runes_runes_info_title");
		mRunes = new GameObject[6];
		mSprRunesIcon = new GameObject[6];
		mRunesIcon = new UISprite[6];
		// Slots are named "Runes0".."Runes5"; OnShowRunesPopup relies on these names. Icons stay
		// hidden until UpdataRunesInfoIcon finds a rune for the slot.
		for(int i =0;i<6;i++)
		{
			
			mRunes[i] = UnityHelper.GetObject(this.transform,"RunesInfo/Runes"+i);
			UIEventListener.Get(mRunes[i]).onClick = OnShowRunesPopup;
			mSprRunesIcon[i] = UnityHelper.GetObject(mRunes[i],"SprRunesIcon");
			mSprRunesIcon[i].SetActive(false);
			mRunesIcon[i] = UnityHelper.GetSprite(mSprRunesIcon[i], "Icon");
		}
		mRunesBg = UnityHelper.GetObject(this.transform,"RunesInfo/bg");
		// A click on the slot background opens the popup at slot 0.
		UIEventListener.Get(mRunesBg).onClick = OnShowRunesPopup0;
		
		//-----
		mLblTitle = UnityHelper.GetLabel(this.transform,"RunesInfo/LblTitle");
		// Resolves the same "RunesInfo/LblTitle" label as mLblRunesInfoTitle and sets the same
		// text.
		mLblTitle.text = XmlModel.GetLanguage("generalsHeroPopu_runes_runes_info_title");
		mSprRunesSuit = new UISprite[3];
		mLblSuitInfo = new UILabel[3];
		mLblSuitInfoNum = new UILabel[3];
		// The three suit rows receive active suits in pos order from UpdataRunesSuit.
		for(int i =0;i<3;i++)
		{
			mSprRunesSuit[i] = UnityHelper.GetSprite(this.transform,"RunesInfo/SprRunes"+i);
			mLblSuitInfo[i] = UnityHelper.GetLabel(mSprRunesSuit[i],"LabelSuitName");
			mLblSuitInfoNum[i] = UnityHelper.GetLabel(mSprRunesSuit[i],"Label");
		}
		UpdateData();

		// Without a selection, this simulates a click on the first head, which needs a non-empty
		// hero collection. Otherwise the existing selection is rendered directly.
		if(mGlobalModel.selectHero == null){
			OnClickHead("clickHead",mGlobalModel.mHeroCollection[0]);
		
		}else{
			UpdataHeroInfo(mGlobalModel.selectHero.hero);
		}
		base.Start ();
    }

    /// <summary>
    /// Unregisters the three notifications registered in Start, each guarded by a null check on its
    /// model.
    /// </summary>
    protected override void OnDestroy()
    {
        if (mModel != null)
        {
			mModel.RemoveObserver("Update_hero_runes_info", new NotificationObserver(this.UpdataHeroInfo));
			mModel.RemoveObserver("OpenHeroDetail",new NotificationObserver(this.OpenHeroDetail));
        }
        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("Get_runes_list", new NotificationObserver(this.UpdateData));
        }

        base.OnDestroy();

    }
	private void OpenHeroDetail(object data)
	{
		GeneralsHeroPopup.Show(mModel.mCurHeroItem, mGlobalModel.selectHero, null, true, FireHeroBack, false);
	}
	//===============================
	private void UpdateData(object data=null)
	{
		// Every rune is marked mIsOpenStar. Runes with heroid 0 go to mListAllRunes and the rest
		// to mListAllEquipRunes. mBag_num is the total count. If FuWens is null,
		// mListAllEquipRunes keeps its previous contents.
		mModel.mBag_num = 0;
		mModel.mListAllRunes = new List<StoneFuInfoVOListValue>();
		List<StoneFuInfoVOListValue>  list = ModelManager.GetModel<GlobalModel>().FuWens; 
		if(list != null)
		{
			mModel.mListAllEquipRunes = new List<StoneFuInfoVOListValue>();
			mModel.mBag_num = list.Count;
			for(int i =0;i<list.Count;i++)
			{
				list[i].mIsOpenStar = true;
				if(list[i].heroid == 0)
				{
					mModel.mListAllRunes.Add(list[i]);
				}
				else
				{
					mModel.mListAllEquipRunes.Add(list[i]);
				}
			}
		}
		
		
	}
	
	
	
	//--------------
	private void OnClickHead(string type, object data)
	{
		AudioManager.PlaySound ("switch_interface");
		// Only the "clickHead" event changes the selection; other event types just play the sound.
		if (type == "clickHead")
		{
			
			GeneralsItemValue her = (GeneralsItemValue)data;
			mModel.UpdateSelected(her);
			// mModel.UpdateSelected is expected to set mGlobalModel.selectHero, because the render
			// reads it immediately.
			UpdataHeroInfo(mGlobalModel.selectHero.hero);
			
		} 
	}
	//===============================
	
	
	
	private void UpdataHeroInfo(object data =null)
	{
		// Notification handler: ignores its payload and re-renders the currently selected hero.
		UpdataHeroInfo(mGlobalModel.selectHero.hero);

	}

	/// <summary>
	/// Each step reads mGlobalModel.selectHero, so call order matters. UpdataRunesInfoIcon fills
	/// mRunesSpr and mListHeroEquipRunes, which the two bonus steps read. mHeroAddAttribute is
	/// reset before both bonus steps add into it, and the labels are written last. Swapping these
	/// steps would show stale or doubled bonuses.
	/// </summary>
	private void UpdataHeroInfo(HeroValue hero)
	{
		UpdataHeroBaseAttribute(mGlobalModel.selectHero.hero);
		UpdataRunesInfoIcon();
		mHeroAddAttribute = new int[10];
		MathAllHeroAttributePlus();
		UpdataRunesSuit();
		UpdataHeroAtttributePlus();
		UpdataFightingForceNum((XmlHero)XmlModel.Get("XmlHero", mGlobalModel.selectHero.hero.hero_id));
	}

	//属性大类型除以1000除了，工具千分比转换成百分比，从符石来的是数值型
	//计算武将属性： 需要根据武将的属性+附加的属性  还有符石加的属性=附加属性  属性*附加属性/1000四舍五入+符石加的属性   = 最终属性值；
	//武将战斗力：战力系数为20 武将战斗力=C（战力系数）×（物攻×（1+物攻加成比%）+法攻×（1+法攻加成比%））+
	//A（武将稀有度）×100+（武将等级—1）×10+B（武将星级）×20+武将技能等级×100+武将天赋个数×100+专属天赋个数*500+（武将防御力×（1+防御力增加比）+武将生命上限×（1+生命上限增加比）/10）×C（战力系数）+（物攻×（1+物攻加成比%）+法攻×（1+法攻加成比%））×0.5+武将命中×1666+武将闪避×1666+武将暴击×2000+武将反击×2000+武将生命上限/10+专属天赋技能战力
	//武将暴击伤害=200%*（1+属性加成）

	private void UpdataHeroBaseAttribute(HeroValue hero)
	{
		// Rebuilds all ten base values from the hero table row and the hero's quality, star and
		// level fields, flooring each result.
		XmlHero xml = (XmlHero)XmlModel.Get("XmlHero", hero.hero_id);
	
		
		mHeroAttribute = new int[10];
		//计算 1. 物理攻击力 S1= MATH.FLOOR(Phy_att(Total(武将力度, 武将突破等级, 武将附加力度, 武将星级, ),武将力度,武将等级), 1)
		mHeroAttribute[0] = Mathf.FloorToInt(SLGMath.Phy_att(SLGMath.Total(xml.strength,hero.quality_id,hero.strength_added,hero.star,hero.new_star),xml.strength,hero.level));
		//计算 2. 物理防御力 S2= MATH.FLOOR(Phy_def(Total(武将力度, 武将突破等级, 武将附加力度, 武将星级, ), Total( 武将统率, 武将突破等级, 武将附加统率, 武将星级, ), 武将等级), 1)
		mHeroAttribute[1] = Mathf.FloorToInt(SLGMath.Phy_def(SLGMath.Total(xml.strength,hero.quality_id,hero.strength_added,hero.star,hero.new_star),SLGMath.Total(xml.commander,hero.quality_id,hero.commander_added,hero.star,hero.new_star),hero.level));
		//计算 3. 魔法攻击力 S3= MATH.FLOOR(Phy_att(Total(武将智力, 武将突破等级, 武将附加智力, 武将星级, ),武将智力,武将等级), 1)
		mHeroAttribute[2] = Mathf.FloorToInt(SLGMath.Phy_att(SLGMath.Total(xml.intelligence,hero.quality_id,hero.intelligence_added,hero.star,hero.new_star),xml.intelligence,hero.level));
		//计算 4. 魔法防御力 S4= MATH.FLOOR(Phy_def(Total(武将智力, 武将突破等级, 武将附加智力, 武将星级, ), Total( 武将统率, 武将突破等级, 武将附加统率, 武将星级, ), 武将等级), 1)
		mHeroAttribute[3] = Mathf.FloorToInt(SLGMath.Phy_def(SLGMath.Total(xml.intelligence,hero.quality_id,hero.intelligence_added,hero.star,hero.new_star),SLGMath.Total(xml.commander,hero.quality_id,hero.commander_added,hero.star,hero.new_star),hero.level));
		//计算 5. 生命上限 S5= MATH.FLOOR(Hero_hp( Total(武将统率, 武将突破等级, 武将附加统率, 武将星级, ), 武将等级), 1)
		mHeroAttribute[4] = Mathf.FloorToInt(SLGMath.Hero_hp(SLGMath.Total(xml.commander,hero.quality_id,hero.commander_added,hero.star,hero.new_star),hero.level));
		//计算 6. 命中 S6 = MATH.FLOOR(Hero_suxing(武将命中, 武将突破等级, 武将星级, ), 1)
		mHeroAttribute[5] = Mathf.FloorToInt(SLGMath.Hero_suxing(xml.hit,hero.quality_id,hero.star,hero.new_star));
		//计算 7. 闪避 S7 = MATH.FLOOR(Hero_suxing(武将闪避, 武将突破等级, 武将星级, ), 1)
		mHeroAttribute[6] = Mathf.FloorToInt(SLGMath.Hero_suxing(xml.miss,hero.quality_id,hero.star,hero.new_star));
		//计算 8. 暴击 S8 = MATH.FLOOR(Hero_suxing(武将暴击, 武将突破等级, 武将星级, ), 1)
		mHeroAttribute[7] = Mathf.FloorToInt(SLGMath.Hero_suxing(xml.crit,hero.quality_id,hero.star,hero.new_star));
		//计算 9. 反击 S9 = MATH.FLOOR(Hero_suxing(武将反击, 武将突破等级, 武将星级, ), 1)
		mHeroAttribute[8] = Mathf.FloorToInt(SLGMath.Hero_suxing(xml.counterattack,hero.quality_id,hero.star,hero.new_star));
		//计算 10. 战法暴击伤害 S10 = 200f
		mHeroAttribute[9] = (int)(hero_panel_crit_coefficient);
		

		// Each value label shows the language symbol followed by the number. Because a number is
		// always appended, the text is never empty, so row 9 always gains "%".
		for (int i = 0;i < 10;i++)
		{
			mLblHeroInfo[i].text = XmlModel.GetLanguage(HeroAttribute[i]);
			mLblHeroInfoNum[i].text = XmlModel.GetLanguage("generalsHeroPopu_hero_info_symbol")+mHeroAttribute[i].ToString();
			if(i == 9 && !mLblHeroInfoNum[i].text.Equals(string.Empty))
			{
				mLblHeroInfoNum[i].text += "%";
			}
		}
		
	}
	private void UpdataRunesInfoIcon()
	{
		// Clears all slots first, so a slot whose rune was removed hides its icon. A rune lands in
		// slot runes_position - 1, so positions are expected to run from 1 to 6. The icon uses the
		// suit id as sprite name and is tinted by rune level. If two runes share a position, the
		// later one wins.
		mRunesSpr = new StoneFuInfoVOListValue[6];
		for(int i =0;i<6;i++)
		{
			mSprRunesIcon[i].SetActive(false);
		}
		mModel.mListHeroEquipRunes = new List<StoneFuInfoVOListValue>();
		if(mModel.mListAllEquipRunes != null)
		{
			for(int i =0;i<  mModel.mListAllEquipRunes.Count; i++)
			{
				if(mModel.mListAllEquipRunes[i].heroid == mGlobalModel.selectHero.hero.hero_id)
				{
					XmlRunesEquip xml = (XmlRunesEquip)XmlModel.Get("XmlRunesEquip",mModel.mListAllEquipRunes[i].itemid);
					mSprRunesIcon[xml.runes_position-1].SetActive(true);
					mRunesSpr[xml.runes_position-1] = mModel.mListAllEquipRunes[i];
					mRunesIcon[xml.runes_position-1].spriteName = xml.belong_suit.ToString();
					mRunesIcon[xml.runes_position-1].color = RunesColor(mModel.mListAllEquipRunes[i].level);
					mModel.mListHeroEquipRunes.Add(mModel.mListAllEquipRunes[i]);
					
				}
			}
		}
	}
	public void UpdataHeroAtttributePlus()
	{
		for(int i =0;i<mHeroAddAttribute.Length;i++)
		{
			mLblHeroInfoAdd[i].text = StrHeroAtttributePlus(i);
			if(i == 9 && !mLblHeroInfoAdd[9].text.Equals(string.Empty))
			{
				mLblHeroInfoAdd[i].text += "[00ff00]%[-]";
			}
		}
	}
	/// <summary>
	/// 计算新的属性加成值
	/// </summary>
	public void MathAllHeroAttributePlus()
	{
		// Adds each slotted rune's main value and every secondary value into mHeroAddAttribute at
		// the table's num index. Empty slots are skipped.
		for(int i = 0;i<mRunesSpr.Length;i++)
		{
			if(mRunesSpr[i]!=null)
			{
				XmlRunesAttribute xmlmain= (XmlRunesAttribute)XmlModel.Get("XmlRunesAttribute", mRunesSpr[i].att.main.attribute_type);//转换属性类型
				mHeroAddAttribute[xmlmain.num] += mRunesSpr[i].att.main.attribute_val;
				if(mRunesSpr[i].att.two != null)
				{
					for(int j = 0;j<mRunesSpr[i].att.two.Length;j++)
					{
						XmlRunesAttribute xmltwo= (XmlRunesAttribute)XmlModel.Get("XmlRunesAttribute", mRunesSpr[i].att.two[j].attribute_type);//转换属性类型
						mHeroAddAttribute[xmltwo.num] += mRunesSpr[i].att.two[j].attribute_val;
					}
				}

			}

		}
	}
	/// <summary>
	/// Returns empty when the bonus is zero or the computed increase is not positive. Row 9 shows
	/// bonus / 10 with integer division, so 250 gives "+25". Other rows use MathAttribute on the
	/// base value.
	/// </summary>
	public string StrHeroAtttributePlus(int i)
	{
		
		string result = string.Empty;
		int pl = 0;
		
		if(mHeroAddAttribute[i] == 0)
		{
			return  result;
		}

		if(i == 9){
			pl += mHeroAddAttribute[9]/10;
		}else{
			pl += MathAttribute(i);
		}
		if(pl > 0)
		{
			result = "[00ff00] + "+ pl;
			result += "[-]";
		}
		return result;
	}
	/// <summary>
	/// Scales the base value by the bonus in thousandths and rounds. For example, base 1234 with
	/// bonus 150 gives 185.1, which becomes 185. A fraction of exactly 0.5 rounds down because the
	/// test is strictly greater than 0.5.
	/// </summary>
	public int MathAttribute(int num)
	{
		// 计算(attribute100w * attribute/1000两值的乘积除以1千和小数四舍五入
		float a = (mHeroAttribute[num] * mHeroAddAttribute[num]/1000f);
		return (a-(int)a)>0.5f ? (int)a+1 : (int)a;
	}
	
	/// <summary>
	/// The talent count comes from splitting talent_id_arr on '_'. An empty string is counted as 0
	/// explicitly, because Split would return one element. The rune bonus array is recomputed here
	/// from FuWens, not taken from mHeroAddAttribute.
	/// </summary>
	public void UpdataFightingForceNum(XmlHero xml)
	{
		string[] talents = mGlobalModel.selectHero.hero.talent_id_arr.Split(new char[]{'_'});
		XmlSkill skill = (XmlSkill)XmlModel.Get("XmlSkill", mGlobalModel.selectHero.hero.skill_id);
		
		int q2 = mGlobalModel.SpecailTalentNum(mGlobalModel.selectHero);
		int _fightingForce;
		
		float[] mR = HeroRunesAttributeAdd(mGlobalModel.selectHero.hero.hero_id);
		
		_fightingForce = MathSLG.Power(mGlobalModel.GetAllDataTypeNum(mGlobalModel.selectHero.hero), xml.att_typeid, skill.quality_lv, mGlobalModel.selectHero.hero.skill_lv, mGlobalModel.selectHero.hero.talent_id_arr == string.Empty ? 0 : talents.Length, q2,mR[9]);
		mLblFightingForce.text = _fightingForce.ToString();
		// After the label updates, observers of "UpdateUserOverPower" are told so that totals
		// elsewhere can refresh.
		mGlobalModel.NotifyAnObserver("UpdateUserOverPower", null);
		
	}
	//==================================================
	/// <summary>
	/// 刷新符石1，2，3位置的符石套装信息
	/// </summary>
	public void UpdataRunesSuit()
	{
		// Must run after MathAllHeroAttributePlus and before UpdataHeroAtttributePlus, because it
		// adds completed suit values into mHeroAddAttribute.
		for(int i =0;i<3;i++)
		{
			mSprRunesSuit[i].gameObject.SetActive(false);
		}
		List<GeneralsRunesEquipSuit> listSuit = new List<GeneralsRunesEquipSuit>();
		// Groups this hero's runes by suit, keeping each suit's count, its required combination
		// and its smallest rune pos.
		for(int i =0;i<mModel.mListHeroEquipRunes.Count; i++)
		{
			if(i == 0){
				GeneralsRunesEquipSuit j = new  GeneralsRunesEquipSuit();
				j.runesNum = 1;
				j.runesSuitId = (XmlModel.Get("XmlRunesEquip",mModel.mListHeroEquipRunes[0].itemid) as XmlRunesEquip).belong_suit;
				XmlRunesSuit xmlRunesSuit = (XmlRunesSuit)XmlModel.Get("XmlRunesSuit", j.runesSuitId);
				j.runesNumMax = xmlRunesSuit.combination;
				j.pos = mModel.mListHeroEquipRunes[0].pos;
				listSuit.Add(j);
			}else
			{
				GeneralsRunesEquipSuit _sui = IsAddList(listSuit,(XmlModel.Get("XmlRunesEquip",mModel.mListHeroEquipRunes[i].itemid) as XmlRunesEquip).belong_suit);
				if(_sui != null)
				{
					_sui.runesNum ++;
					// Keeps the lower pos, so a suit with runes at pos 4 and 2 sorts by 2.
					_sui.pos = mModel.mListHeroEquipRunes[i].pos >= _sui.pos ? _sui.pos : mModel.mListHeroEquipRunes[i].pos;
				}
				else
				{
					GeneralsRunesEquipSuit j = new  GeneralsRunesEquipSuit();
					j.runesNum = 1;
					j.runesSuitId = (XmlModel.Get("XmlRunesEquip",mModel.mListHeroEquipRunes[i].itemid) as XmlRunesEquip).belong_suit;
					XmlRunesSuit xmlRunesSuit = (XmlRunesSuit)XmlModel.Get("XmlRunesSuit", j.runesSuitId);
					j.runesNumMax = xmlRunesSuit.combination;
					j.pos = mModel.mListHeroEquipRunes[i].pos;
					listSuit.Add(j);
				}
				
			}
			
		}
		
		// Suits are ordered by their smallest pos, so completed suits fill the three rows in slot
		// order.
		listSuit.Sort(delegate(GeneralsRunesEquipSuit x, GeneralsRunesEquipSuit y) {

			return x.pos.CompareTo(y.pos);

		});
		
		// q counts completed suits and indexes the three-element row arrays.
		int q = 0;
		for (int a = 0; a< listSuit.Count; a++){
			XmlRunesSuit xml = XmlModel.Get("XmlRunesSuit", listSuit[a].runesSuitId) as XmlRunesSuit;
			if(listSuit[a].runesNum >= xml.combination){
				mSprRunesSuit[q].spriteName = listSuit[a].runesSuitId.ToString();
				mSprRunesSuit[q].gameObject.SetActive(true);
				// suit_describe is split on '+': the text before it becomes the name, and the text
				// after it is shown with a leading "+". "Attack+10%" would show "Attack" and
				// "+10%".
				string[] suit_describes = xml.suit_describe.Split(new char[]{'+'});
				mLblSuitInfo[q].text = suit_describes[0];
				mLblSuitInfoNum[q].text = "+"+suit_describes[1];
				// Places the number label just right of the name label by adding the name label's
				// width to its x.
				mLblSuitInfoNum[q].transform.localPosition= new Vector3(mLblSuitInfo[q].transform.localPosition.x+mLblSuitInfo[q].localSize.x,mLblSuitInfoNum[q].transform.localPosition.y);
				mSprRunesSuit[q].color = RunesColor(15);
				q++;
				XmlRunesAttribute xmlRunesAttribute = (XmlRunesAttribute)XmlModel.Get("XmlRunesAttribute", xml.attribute_type);
				mHeroAddAttribute[xmlRunesAttribute.num] += xml.value;
			}
			
		}
		
	}

	
	/// <summary>
	/// Returns the first entry with the given suit id, or null when there is none.
	/// </summary>
	public GeneralsRunesEquipSuit IsAddList(List<GeneralsRunesEquipSuit> list,int id)
	{
		for(int i =0;i<list.Count;i++)
		{
			if(list[i].runesSuitId == id)
			{
				return list[i];
			}
		}
		return null;
	}
	
	public void FireHeroBack(object data)
	{
	}
	//======
	public void OnShowRunesPopup(GameObject data)
	{
		AudioManager.PlayButtonSound();
		
		for(int i =0;i<6;i++){
			if(data.name.Equals("Runes"+i)){
				GeneralsRunesPopup.Show(i, mGlobalModel.selectHero, null);
				break;
			}
		}
	}
	
	public  void OnShowRunesPopup0(GameObject data)
	{
		GeneralsRunesPopup.Show(0, mGlobalModel.selectHero, null);
	}

	//-------------------------

	private void PanelCuesArrow() {
		mListUp = UnityHelper.GetSprite(this.transform, "Panel/Up");		//	左方向箭头
		mListDown = UnityHelper.GetSprite(this.transform, "Panel/Down");	//	右方向箭头
	}
	
	/// <summary>
	/// The right arrow shows only when the items' combined width (count × itemSize) exceeds the
	/// panel's view width. The left arrow starts hidden.
	/// </summary>
	private void ListArrow() {
		mListDown.gameObject.SetActive(
			((mHeadListContent.DataProvider.Count * mHeadListContent.itemSize) > mHeadListContent.transform.parent.GetComponent<UIPanel>().GetViewSize().x));
		//上下箭头判断
		mListUp.gameObject.SetActive(false);				//左箭头	初始状态因该显示的为无
	}
	/// <summary>
	/// 控制列表滚动条左右切换箭头滚动条的初始状态为1大于0向左移动1小于0向右移动2等于0无效果 选中为0
	/// </summary>
	private void RefreshListPanelCuesArrow()
	{
		// Runs when scrolling stops. The left arrow shows once the panel has moved left of
		// mTopNum. The right arrow shows while x exceeds mTopNum minus content width plus view
		// width. With 20 items of size 100 and a view of 800, that threshold is 14 − 2000 + 800 =
		// −1186.
		mListUp.gameObject.SetActive(mHeadListContent.transform.parent.localPosition.x < mTopNum);
		mListDown.gameObject.SetActive(mHeadListContent.transform.parent.localPosition.x > (mTopNum - (mHeadListContent.DataProvider.Count * mHeadListContent.itemSize) + mHeadListContent.transform.parent.GetComponent<UIPanel>().GetViewSize().x));
	}
	
}
