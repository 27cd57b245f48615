/*
 * Drives the expedition formation popup. The left nine-cell grid holds the player's formation from
 * GlobalModel.isOnFormValue, and the right grid shows the enemy layout of the XmlExpeditionMapPos
 * record chosen by id. Show creates one shared instance and sets id, and InvalidNow leads to
 * CommitData filling the right side. OnOpenFormation rebuilds the left side on start, on the
 * GeneralsModel "close" and "UpdateFrame" notices, and on cancel. Clicking a hero selects it,
 * lights the other heroes and marks the enemy cells its skill reaches; clicking another cell then
 * asks GeneralsModel to move the selected hero there.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExpeditionFormationPopup : UIAutoCommitBehaviour
{
	/// <summary>
	/// Key of the XmlExpeditionMapPos record for the enemy side. CommitData does nothing while it
	/// is 0, and Close resets it to 0.
	/// </summary>
	public int id = 0;
	/// <summary>
	/// The single open instance. Show reuses it, Reset and Hide act only when it is set, and Close
	/// clears it so the next Show loads a new one.
	/// </summary>
	public static ExpeditionFormationPopup mInstance;

	//隶属model
	private GeneralsModel mGeneralsModel;
	private ExpeditionModel mModel;
	private GlobalModel mGlobalModel;
	
	//UI属性
	//全局
	private UILabel mLblTitle;
	//左侧
	private UILabel mLblPowerLeft;
	
	//右侧
	private UILabel mLblPowerRight;
	
	//title
	private UILabel mLblTitleLeft;
	private UILabel mLblTitleRight;
	
	//按钮
	private UILabel mLblChangeFormation;
	
	//形态属性
	private UISprite mSprFormationLeft;
	private UISprite mSprFormationRight;
	/// <summary>
	/// Nine cell objects per side, at index pos-1 for grid position pos 1..9. Only the left cells
	/// report clicks to OnClickHead.
	/// </summary>
	private GameObject[] mFormationsLeft;
	private GameObject[] mFormationsRight;
	private UIButton mBtnChangeFormation;
	private UIButton mBtnClose;

	/// <summary>
	/// The head picked first in a two-click move. Null means no selection, and OnOpenFormation
	/// resets it.
	/// </summary>
	private FormationHeadData selectedData;

	//攻击范围
	private GameObject mGoRange;
	/// <summary>
	/// Attack range markers range1..range9, where element i stands for grid cell i+1.
	/// </summary>
	private List<GameObject> mListGo;
	int lastPos = 0;
	
	private GameObject mGoBottom;
	private UILabel mLbLBottom;

	/// <summary>
	/// Search orders for FindAttackRange, chosen by the attacker's pos%3. Each starts with the
	/// cells sharing that remainder: pos 5 (5%3 == 2) searches 2,5,8 first, then 1,4,7, then 3,6,9.
	/// </summary>
	public readonly int[] arrPos1= {1,4,7,2,5,8,3,6,9};
	public readonly int[] arrPos2= {2,5,8,1,4,7,3,6,9};
	public readonly int[] arrPos3= {3,6,9,1,4,7,2,5,8};

	protected override void Start()
	{
		//隶属model
		mGeneralsModel = ModelManager.GetModel<GeneralsModel>();
		
		mModel = ModelManager.GetModel<ExpeditionModel>();
		
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		
		// Left cells get their click handler here, before OnOpenFormation gives them data.
		mFormationsLeft = new GameObject[9]; 
		for(int i=0;i<9;i++)
		{
			mFormationsLeft[i] = UnityHelper.GetObject(transform,"Left/Formationgroup/FormationItem"+(i+1).ToString());
			mFormationsLeft[i].GetComponent<UIExpeditionFormationItemRenderer>().eventHandler = OnClickHead;
		}
		
		mFormationsRight = new GameObject[9]; 
		for(int i=0;i<9;i++)
		{
			mFormationsRight[i] = UnityHelper.GetObject(transform,"Right/Formationgroup/FormationItem"+(i+1).ToString());
		}
		
		mLblTitle = UnityHelper.GetLabel(transform,"Top/Lbl_Title");
		mLblPowerLeft = UnityHelper.GetLabel(transform,"Left/Lbl_power");
		mLblPowerRight = UnityHelper.GetLabel(transform,"Right/Lbl_power");
		mLblTitleLeft = UnityHelper.GetLabel(transform,"Left/title");
		mLblTitleRight = UnityHelper.GetLabel(transform,"Right/title");
		mLblChangeFormation= UnityHelper.GetLabel(transform,"Btn_change/Label");
		
		mLblTitle.text = XmlModel.GetLanguage("expedition_formationTitle");
		mLblTitleLeft.text = XmlModel.GetLanguage("expedition_formationTitlePower1");
		mLblTitleRight.text = XmlModel.GetLanguage("expedition_formationTitlePower2");
		mLblChangeFormation.text = XmlModel.GetLanguage("expedition_formationChange");
		
		mSprFormationLeft= UnityHelper.GetSprite(transform,"Left/Formation");	
		mSprFormationRight= UnityHelper.GetSprite(transform,"Right/Formation");	
		
		mBtnChangeFormation =UnityHelper.GetButton(transform,"Btn_change");	
		EventDelegate.Add(mBtnChangeFormation.onClick, OnClickChangeFormation);
		
		mBtnClose =UnityHelper.GetButton(transform,"Btn_close");
		EventDelegate.Add(mBtnClose.onClick,OnClickClose);

		mGoRange = UnityHelper.GetObject(transform,"Range");
		mListGo = new List<GameObject>();
		for(int i=1;i<10;i++)
		{
			mListGo.Add(UnityHelper.GetObject(transform,"Range/range"+i));
		}
		mGoRange.SetActive(false);

		mGoBottom = UnityHelper.GetObject(transform,"Bottom");
		mLbLBottom = UnityHelper.GetLabel(transform,"Bottom/Label");
		mLbLBottom.text = XmlModel.GetLanguage("expedition_formationBottom");
		
		//事件关联
		mGeneralsModel.AddObserver("close",OnCloseFormation);
		// Both notices rebuild the left grid from the current formation; OnDestroy removes these
		// observers.
		mGeneralsModel.AddObserver("UpdateFrame",OnChangeFormation);
		OnOpenFormation(mGlobalModel.isOnFormValue);
		
		// A click on the popup's own object drops the current selection.
		UIEventListener.Get(this.gameObject).onClick = OnCancelSelected;
		
		base.Start();
	}

	/// <summary>
	/// An empty cell only matters when a hero is already selected. A hero cell selects, deselects
	/// or becomes the move target, depending on selectedData. Moves call
	/// GeneralsModel.DoChangePosition with the selected hero id, the target pos and the current
	/// form_id.
	/// </summary>
	private void OnClickHead(string type,object data)
	{
		FormationHeadData vo = data as FormationHeadData;
		if(type == "clickItemEmpty")
		{
			if(selectedData == null)
			{
				return;
			}
			// Moves the selected hero onto the empty cell.
			lastPos = vo.pos;
			mGeneralsModel.DoChangePosition(selectedData.id,vo.pos,1,mGlobalModel.isOnFormValue.form_id);
		}
		else if(selectedData == null)
		{
			// First pick: flag the head as selected and assign the data back so the renderer
			// redraws it.
			selectedData = vo;
			selectedData.isSelected = true;
			FindHeadObject(vo.pos).GetComponent<UIExpeditionFormationItemRenderer>().Data = selectedData;
			SetAllLight(vo.id);
			SetAttackRange(vo.id, vo.pos);
			mGoBottom.SetActive(true);
		}
		else if(vo.id == selectedData.id)
		{
			// Clicking the selected hero again cancels, which rebuilds the whole grid.
			OnCancelSelected(null);
		}
		else
		{
			// Another hero was clicked while one is selected, so its position becomes the target.
			lastPos = vo.pos;
			mGeneralsModel.DoChangePosition(selectedData.id,vo.pos,1,mGlobalModel.isOnFormValue.form_id);
		}
	}

	/// <summary>
	/// Reads the hero's skill attack_range, picks a search order from pos, and lights the markers
	/// for the cells FindAttackRange returns. The marker group moves to x=308 for a list of hits,
	/// or to x=-308 with all nine markers lit when the list is empty.
	/// </summary>
	private void SetAttackRange(int id, int pos)
	{
		int range = 1;
		// range stays 1 when the hero is not in mAllIsOnHeroList; if several entries match, the
		// last one wins.
		for(int i=0;i<mGlobalModel.mAllIsOnHeroList.Count;i++)
		{
			if(mGlobalModel.mAllIsOnHeroList[i].hero.hero_id == id)
			{
				XmlSkill xmlSkill =  XmlModel.Get("XmlSkill", mGlobalModel.mAllIsOnHeroList[i].hero.skill_id) as XmlSkill;
				range = xmlSkill.attack_range;
			}
		}

		int[] arrPos = new int[9];
		// pos%3 is 1, 2 or 0, so positions 3, 6 and 9 use arrPos3.
		if(pos%3 == 1)
		{
			arrPos = arrPos1;
		}
		else if(pos%3 == 2)
		{
			arrPos = arrPos2;
		}
		else
		{
			arrPos = arrPos3;
		}
		string place = FindAttackRange(arrPos,range);

		mGoRange.SetActive(true);
		// The list is empty when range is not 1 to 4, or when no cell in the search order holds an
		// enemy.
		if(place == string.Empty)
		{
			mGoRange.transform.localPosition = new Vector3(-308,-40);
			for(int j=0;j<mListGo.Count;j++)
			{
				mListGo[j].SetActive(true);
			}
			return;
		}

		string[] place_arr = place.Split(',');
		mGoRange.transform.localPosition = new Vector3(308,-40);
		// Every marker is hidden first so only the listed cells stay lit.
		for(int i=0; i<mListGo.Count; i++)
		{
			mListGo[i].SetActive(false);
		}
		for(int i=0; i< mListGo.Count; i++)
		{
			for(int j=0; j<place_arr.Length; j++)
			{
				if(int.Parse(place_arr[j]) == i+1)
				{
					mListGo[i].SetActive(true);
				}
			}
		}
	}
	
	//range=1单体;2列;3行;4全体
	private string FindAttackRange(int[] arrPos,int range)
	{
		// place lists the enemy-held cells separated by '|'. The search order is walked in the
		// outer loop, so the earliest cell in arrPos that holds an enemy decides the target. With
		// arrPos2 and place "4|9", cell 4 is found first, giving "4" for range 1, "1,4,7" for
		// range 2 and "4,5,6" for range 3. Range 4 returns all nine cells without searching.
		XmlExpeditionMapPos vo = XmlModel.Get("XmlExpeditionMapPos", ID) as XmlExpeditionMapPos;
		string[] arr = vo.place.Split('|');

		if(range == 1)
		{
			for(int i=0;i<arrPos.Length;i++)
			{
				for(int j=0; j<arr.Length; j++)
				{
					if(int.Parse(arr[j]) == arrPos[i])
					{
						return arr[j];
					}
				}
			}
		}
		else if(range ==2)
		{
			for(int i=0;i<arrPos.Length;i++)
			{
				for(int j=0; j<arr.Length; j++)
				{
					if(int.Parse(arr[j]) == arrPos[i])
					{
						if(arrPos[i]%3 == 1)
						{
							return "1,4,7";
						}
						else if(arrPos[i]%3 == 2)
						{
							return "2,5,8";
						}
						else
						{
							return "3,6,9";
						}
					}
				}
			}
		}
		else if(range ==3)
		{
			for(int i=0;i<arrPos.Length;i++)
			{
				for(int j=0; j<arr.Length; j++)
				{
					if(int.Parse(arr[j]) == arrPos[i])
					{
						if((arrPos[i]-1)/3 == 0)
						{
							return "1,2,3";
						}
						else if((arrPos[i]-1)/3 == 1)
						{
							return "4,5,6";
						}
						else
						{
							return "7,8,9";
						}
					}
				}
			}
		}
		else if(range ==4)
		{
			return "1,2,3,4,5,6,7,8,9";
		}

		return string.Empty;
	}
	
	/// <summary>
	/// Maps a 1-based grid position to its left cell; a pos outside 1..9 is out of the array's
	/// range.
	/// </summary>
	private GameObject FindHeadObject(int pos)
	{
		return mFormationsLeft[pos-1];
	}
	
	private void SetAllLight(int id)
	{
		for(int i=1;i<10;i++)
		{
			FormationHeadData vo = FindHeadObject(i).GetComponent<UIExpeditionFormationItemRenderer>().Data as FormationHeadData;
			// Cells with a negative id, and the selected hero itself, stay unlit. The data is
			// assigned back so the renderer refreshes.
			if(vo.id>=0 && vo.id != id)
			{
				vo.isLight = true;
				FindHeadObject(i).GetComponent<UIExpeditionFormationItemRenderer>().Data = vo;
			}
		}
	}

	//属性
	public int ID
	{
		get{return this.id;}
		set{this.id = value;}
	}

	protected override void  CommitData() 
	{
		// Fills the right grid from the record: power text by difficulty, enemy types by cell, the
		// formation sprite, then the borders of the open cells.
		if(id != 0)
		{
			XmlExpeditionMapPos vo = XmlModel.Get<XmlExpeditionMapPos>(id);
			string[] powerArr = vo.power_easy.Split('|');
			// power_easy holds one value per difficulty separated by '|'; Difficulty 1 reads the
			// first.
			mLblPowerRight.text =powerArr[mModel.Difficulty-1];
			string[] placeArr = vo.place.Split('|');
			string[] formationGroupArr = vo.formationGroupType.Split('|');

			// place and formationGroupType are parallel lists. For example, place "2|5" with types
			// "3|1" gives cell 2 the value 3 and cell 5 the value 1.
			for(int i=0;i<placeArr.Length;i++)
			{
				mFormationsRight[int.Parse(placeArr[i])-1].GetComponent<UIExpeditionFormationItemRenderer>().Data = int.Parse(formationGroupArr[i]);
			}
			mSprFormationRight.spriteName = vo.formation;
			
			CreateRightBord(vo.formation);
		}
	}
	
	//添加右边边框
	private void CreateRightBord(string formationID)
	{
		// open_position lists 1-based right cells, separated by commas, that get a border.
		XmlFormation vo = XmlModel.Get("XmlFormation",formationID) as XmlFormation;
		string[] arr = vo.open_position.Split(',');
		for(int i=0;i<arr.Length;i++)
		{
			mFormationsRight[int.Parse(arr[i])-1].GetComponent<UIExpeditionFormationItemRenderer>().SetBord();
		}
	}

	private void OnOpenFormation(object data)
	{
		FormValue vo =  data as FormValue;
		// Every cell is rebuilt with fresh FormationHeadData, which clears the selection and light
		// flags everywhere, so this also serves as the reset after a move or a cancel.
		selectedData = null;

		mFormationsLeft[0].GetComponent<UIExpeditionFormationItemRenderer>().Data = GetHeadData(vo.pos1,1);
		mFormationsLeft[1].GetComponent<UIExpeditionFormationItemRenderer>().Data = GetHeadData(vo.pos2,2);
		mFormationsLeft[2].GetComponent<UIExpeditionFormationItemRenderer>().Data = GetHeadData(vo.pos3,3);
		mFormationsLeft[3].GetComponent<UIExpeditionFormationItemRenderer>().Data = GetHeadData(vo.pos4,4);
		mFormationsLeft[4].GetComponent<UIExpeditionFormationItemRenderer>().Data = GetHeadData(vo.pos5,5);
		mFormationsLeft[5].GetComponent<UIExpeditionFormationItemRenderer>().Data = GetHeadData(vo.pos6,6);
		mFormationsLeft[6].GetComponent<UIExpeditionFormationItemRenderer>().Data = GetHeadData(vo.pos7,7);
		mFormationsLeft[7].GetComponent<UIExpeditionFormationItemRenderer>().Data = GetHeadData(vo.pos8,8);
		mFormationsLeft[8].GetComponent<UIExpeditionFormationItemRenderer>().Data = GetHeadData(vo.pos9,9);	
		mSprFormationLeft.spriteName = vo.form_id.ToString();
		mLblPowerLeft.text = mGlobalModel.setAllPower().ToString();
		mGoRange.SetActive(false);
	}

	private FormationHeadData GetHeadData(int id,int pos)
	{
		FormationHeadData data = new FormationHeadData();
		data.isSelected = false;
		data.isLight = false;
		data.id = id;
		data.pos = pos;
		return data;
	}
	
	private void OnCloseFormation(object data)
	{
		lastPos = 0;
		OnOpenFormation(mGlobalModel.isOnFormValue);
	}
	
	private void OnChangeFormation(object data)
	{
		OnOpenFormation(mGlobalModel.isOnFormValue);
	}

	private void OnCancelSelected(GameObject go)
	{
		// Without a selection there is nothing to redraw.
		if(selectedData != null)
		{
			lastPos = 0;
			OnOpenFormation(mGlobalModel.isOnFormValue);
		}
	}

	private void Open(Transform parent = null)
	{
		PopupManager.AddPopup(gameObject,true,true,parent);
	}

	public void Close()
	{
		// mInstance is cleared before the popup is removed, so the next Show creates a new
		// instance.
		id = 0;
		mInstance=null;
		PopupManager.RemovePopup(gameObject,true);
	}
	
	public static void Show(int id,EventHandler handler=null,Transform parent = null)
	{
		// The popup is loaded and opened only once. Later calls just swap id, and InvalidNow makes
		// CommitData redraw the right grid.
		if(mInstance==null)
		{
			GameObject ui =AssetManager.LoadAtModule("ExpeditionFormationPopup","Expedition");
			GameObject go =Instantiate(ui) as GameObject;
			mInstance=go.GetComponent<ExpeditionFormationPopup>();
			mInstance.Open(parent);
		}
		mInstance.id=id;
		mInstance.InvalidNow();
	}
	
	public static void Reset(int value)
	{
		// Unlike Show, this never creates the popup.
		if(mInstance != null)
		{
			mInstance.ID = value;
			
			mInstance.InvalidNow();
		}
	}
	
	private void OnClickChangeFormation()
	{
		AudioManager.PlayButtonSound();
		Window.Show("Generals",3);
	}

	
	private void OnClickClose()
	{
		AudioManager.PlayCloseSound();
		Hide();
	}
	
	public static void Hide()
	{
		if(mInstance != null)
		{
			mInstance.Close();	
		}
	}
	
	protected void OnDestroy()
	{
		// mGeneralsModel is null if Start never ran, and then there are no observers to remove.
		if(mGeneralsModel != null)
		{
			mGeneralsModel.RemoveObserver("close",OnCloseFormation);
			mGeneralsModel.RemoveObserver("UpdateFrame",OnChangeFormation);
		}
	}
}
