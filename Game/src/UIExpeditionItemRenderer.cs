/*
 * Draws one expedition map node from an NpcListValue: CommitData looks up the node's
 * XmlExpeditionMapPos row and its chapter row, then sets the building sprite, collider, stars,
 * background, award list, bonus label and an optional hero icon from mission_type, show and
 * is_beat. Clicking the building raises 'clickMapItem' through eventHandler with the current data.
 * addStar, playBoom and removeAnimation run Start first if it has not run, then take new data and
 * play a star tween, play a one-off animation or hide the BuildAnimate effect.
 */
using System;
using UnityEngine; 
using System.Collections.Generic;

public class UIExpeditionItemRenderer : UIItemRenderer
{

	private UISprite  build;
	private UISprite  back;
	private GameObject star;
	private UISprite star1;
	private UISprite star2;
	private UISprite star3;
    private UISprite starTween;
	private UILabel addition;
	private SphereCollider box;
	
	private UIAnimation mAnimation;

	/// <summary>
	/// One tint per chapter, indexed by chapter_pic - 1, so chapter_pic must be 1 to 6; chapter_pic
	/// 2 picks the second entry.
	/// </summary>
	public readonly string[] strColor = new string[] {"63422e","0e3751","183862","5f7732","334b12","685028"};
	
	private UIExpeditionHeroIconRender mIconRender;
	private UIListContent mList;

	public UIExpeditionItemRenderer()
	{
	}
	
	protected override void Start()
	{
		build = UnityHelper.GetSprite(transform, "Build");
		back = UnityHelper.GetSprite(transform, "Back");
		star = UnityHelper.GetObject (transform, "star");
		star1 = UnityHelper.GetSprite (transform, "star/star1");
		star2 = UnityHelper.GetSprite (transform, "star/star2");
		star3 = UnityHelper.GetSprite (transform, "star/star3");
        starTween = UnityHelper.GetSprite (transform, "TweenStar");
		box = UnityHelper.Get<SphereCollider> (transform, "Build");
		mAnimation = UnityHelper.Get <UIAnimation> (transform,"Animation");

		mList = UnityHelper.Get<UIListContent> (transform, "ListAward/List");
		mList.ItemRenderer = AssetManager.LoadAtControls("ItemItemRender");
		addition = UnityHelper.GetLabel (transform, "Addition");
		UIEventListener.Get (addition.gameObject).onClick = OnClickAddition;
		UIEventListener.Get(build.gameObject).onClick = OnClickItem;
		base.Start();
	}
	
	protected override void CommitData()
	{
		if (mData!=null)
		{
			// npc_id must have an XmlExpeditionMapPos row, and that row's mission_id must name an
			// XmlExpeditionChapter.
			NpcListValue data=mData as NpcListValue;
			XmlExpeditionMapPos npc = XmlModel.Get<XmlExpeditionMapPos>(data.npc_id);

            starTween.gameObject.SetActive (false);

            XmlExpeditionChapter xmlChater=XmlModel.Get<XmlExpeditionChapter>(npc.mission_id);
			back.spriteName="4_2";
			back.color= ColorConfig.HexToRgb(strColor[xmlChater.chapter_pic - 1]);

			// Type 2: stars appear only when shown and beaten; shown nodes use '_1' and are
			// clickable, hidden ones use '_2' and are not.
			if(npc.mission_type==2)
			{
				star.SetActive(true);

				if(data.show == 1)
				{
					if(data.is_beat == 0)
					{
						star.SetActive(false);
					}else
					{
						star.SetActive(true);
					}

					build.spriteName=npc.img+"_1";			
					box.enabled = true;
					
				}else
				{
					build.spriteName=npc.img+"_2";	
					box.enabled  = false;
					star.SetActive(false);
				}
			}else if(npc.mission_type==1)
			{
				// Type 1: only shown, unbeaten nodes are clickable ('_3'); shown and beaten nodes
				// use '_2', hidden ones '_1'.
				star.SetActive(false);
				if(data.show==1)
				{

					if(data.is_beat == 0)
					{
						build.spriteName=npc.img+"_3";					
						box.enabled  = true;
						
					}else
					{
						build.spriteName=npc.img+"_2";		
                        box.enabled = false;
					}
				}else
				{
					build.spriteName = npc.img + "_1";
					box.enabled = false;
				}
			}else
			{
				// Other types: shown nodes use '_1' and are clickable until beaten, then '_2';
				// hidden nodes use '_2', except type 3, which shows 'none' until beaten.
				star.SetActive(false);
                if (data.show == 1)
                {
					
					if(data.is_beat == 0)
					{
						build.spriteName=npc.img+"_1";					
						box.enabled  = true;
						
					}else
					{
                        box.enabled = false;
						build.spriteName=npc.img+"_2";		
					}
				}else
				{
				
					if(npc.mission_type==3)
					{
						if(data.is_beat==1)
						{
							build.spriteName =npc.img +"_2";	
						}else
						{
							build.spriteName ="none";	
						}	
					}else
					{
						build.spriteName =npc.img +"_2";	
					}

					box.enabled  = false;
				}

			}
			build.MakePixelPerfect();

			// Stars light cumulatively, so degree 2 sets star1 and star2; degree 0 or above 3
			// changes nothing, and nothing here sets a star back to unlit.
			switch (data.degree) {
			case 0:
				break;
			case 1:
				star1.spriteName = "Star11";
				break;
			case 2:
					star1.spriteName = "Star11";
					star2.spriteName = "Star31";
				break;
			case 3:
					star1.spriteName = "Star11";
					star2.spriteName = "Star31";
					star3.spriteName = "Star51";
				break;
			default:
				break;
			}

			// Type 1 gets a 65x43 background raised with the building unless the node is both
			// hidden and unbeaten; type 3 hides the background; other types get 124x71 at y -30.
			if(npc.mission_type==1)
			{
				back.SetDimensions(65,43);

				if( data.is_beat == 0 && data.show == 0){
					back.transform.localPosition = new Vector3(0,0);				
					build.transform.localPosition = new Vector3(0,0);
				}else{
					back.transform.localPosition = new Vector3(0,-2);				
					build.transform.localPosition = new Vector3(0,10);
				}

			}else if(npc.mission_type == 3)
			{
				back.gameObject.SetActive(false);
			}else 
			{
				back.transform.localPosition = new Vector3(0,-30);
				back.SetDimensions(124,71);
			}

			// Shown, unbeaten nodes other than type 1 get one BuildAnimate effect; looking it up
			// by its '(Clone)' name keeps repeated commits from adding copies.
			if(data.show==1 && data.is_beat==0 && npc.mission_type!=1 && UnityHelper.GetObject(transform,"BuildAnimate(Clone)") == null){

				GameObject go = GameObject.Instantiate(AssetManager.LoadAtModule("BuildAnimate","Expedition")) as GameObject;
				go.transform.parent = transform;
				go.transform.localScale = new Vector3(0.8f,0.8f);
				go.transform.localPosition = new Vector3(0,-32);
			
			}

			// Only shown, beaten type 2 nodes list awards: rewards_easy_2 is split on '|' and at
			// most two parts are shown, so 'a|b|c' lists a and b; an empty string hides the list
			// instead.
			if(data.show ==1 && data.is_beat==1 && npc.mission_type==2)
			{
				if (npc.rewards_easy_2 == String.Empty)
				{
					mList.gameObject.SetActive(false);
					SetAddition(npc.buff_client,Color.green);
				}else
				{
					mList.gameObject.SetActive(true);
					mList.DataProvider=new ListCollection();
					var itemStrArr=npc.rewards_easy_2.Split('|');
					UnityHelper.GetSprite(transform,"AwardBack").gameObject.SetActive(true);
					mList.DataProvider.Clear();
					if(itemStrArr.Length<2)
					{
						mList.DataProvider.Add(itemStrArr[0]);
					}else
					{
						mList.DataProvider.Add(itemStrArr[0]);
						mList.DataProvider.Add(itemStrArr[1]);
					}
				}
			}else
			{
				mList.gameObject.SetActive(false);
			}
			
			if(npc.mission_type==1)
			{
				box.radius=35f;
			}else
			{
				box.radius=60f;
			}


            int id = 0;
            // At most one icon: it is made only for an unbeaten node whose show_hero parses as an
            // int while no icon exists, and it is destroyed once is_beat is 1.
            if (data.is_beat == 0 && npc.show_hero != string.Empty && int.TryParse(npc.show_hero, out id) && mIconRender == null)
            {
                XmlHero hero = XmlModel.Get<XmlHero>(id);
                GameObject go = AssetManager.LoadAtModule("ExpeditionHeroIconRender", "Expedition");
                GameObject heroGo = NGUITools.AddChild(gameObject, go);
                heroGo.transform.localPosition = new Vector3(-65, 60);
                mIconRender = heroGo.GetComponent<UIExpeditionHeroIconRender>();
                mIconRender.Data = hero;
            }
            if (data.is_beat == 1 && mIconRender != null)
            {
                UnityEngine.Object.Destroy(mIconRender.gameObject);
                mIconRender = null;
            }

            // Runs after the award list is set, since SetAddition places the label by that list's
            // visibility; beaten nodes get green text, others white.
            SetAddition(npc.buff_client, data.is_beat == 1 ? Color.green : Color.white);
		}
	}

	private void SetAddition(string buff,Color color)
	{
		if(buff!=string.Empty)
		{
			// y is -80 without a visible award list and -98 with one; an empty buff hides the
			// label.
			var y = !mList.gameObject.activeSelf ? -80:-98;
			addition.gameObject.SetActive(true);
			addition.transform.localPosition = new Vector3(0,y);
			addition.text = buff;
			addition.color = color;
		}else
		{
			addition.gameObject.SetActive(false);				
		}	
	}

	void OnClickAddition(GameObject go)
	{
		NpcListValue data=mData as NpcListValue;
			XmlExpeditionMapPos npc = XmlModel.Get<XmlExpeditionMapPos>(data.npc_id);
			string str = string.Empty;
			if( data.is_beat == 1 )
			{
				str = "[00b050]"+ npc.buff_client +"   "+ XmlModel.GetLanguage("expedition_yijihuo")+ "[-]\n";
			}else
			{
				str = "[000000]"+ npc.buff_client +"   "+ XmlModel.GetLanguage("expedition_weijihuo")+"[-]\n";
			}

		var alert =	Alert.Show(
				(str+XmlModel.GetLanguage("expedition_jiachengtishi")),
				XmlModel.GetLanguage("com_tips"),
				1,null,null,null,null,false);
						alert.text.color = Color.white;
	}

	void OnClickItem(GameObject go)
	{
		NpcListValue data=mData as NpcListValue;
        build.transform.localScale = new Vector3(0.8f, 0.8f);
        eventHandler.Invoke("clickMapItem", data);
	}

	public void addStar(object data)
	{
		if(!mIsStart){
			Start();
		}
		NpcListValue npcData = data as NpcListValue;
		// Places the star on its slot with x = (degree - 2) * 35, so degrees 1, 2 and 3 give -35,
		// 0 and 35; the sprite is 'Star' + (2 * degree - 1) + '1', so degree 3 gives Star51, the
		// same as star3.
		float x = (npcData.degree - 2) * 35;
        starTween.gameObject.SetActive(true);
		starTween.spriteName = npcData.degree != 1 ? "Star"+ (npcData.degree * 2 -1).ToString() +"1":"Star11";
        starTween.transform.localPosition = new Vector3(x,-33,0);
		// mData is set directly, and InvalidNow runs only after the tween grows the star to 2x
		// over one second and shrinks it back over another; each callback is added as one-shot.
		mData = data;
        TweenScale tween1 = TweenScale.Begin(starTween.gameObject, 1, new Vector3(2, 2));
        EventDelegate.Add(tween1.onFinished, () =>
        {
            TweenScale tween = TweenScale.Begin(starTween.gameObject, 1, new Vector3(1, 1));

            EventDelegate.Add(tween.onFinished, () =>
            {
                starTween.gameObject.SetActive(false);
                InvalidNow();
            }, true);
        }, true);

        if (UnityHelper.GetObject(transform, "BuildAnimate(Clone)") != null)
        {
            DestroyObject(UnityHelper.GetObject(transform, "BuildAnimate(Clone)"));
        }
	}

	public void playBoom(object data)
	{
		if(!mIsStart){
			Start();
		}
		// Unlike addStar, this assigns through Data; AnimationFinish hides the animation object
		// when it ends.
		Data = data;
		mAnimation.gameObject.SetActive (true);
		mAnimation.Play ();
		mAnimation.onFinished = AnimationFinish;
	}

	void AnimationFinish()
	{
		mAnimation.gameObject.SetActive (false);
	}

	public void removeAnimation(object data)
	{
		if(!mIsStart){
			Start();
		}

		Data = data;
		if (UnityHelper.GetObject (transform, "BuildAnimate(Clone)") != null) {
			UnityHelper.GetObject(transform, "BuildAnimate(Clone)").SetActive(false);;
		}
	}
}
