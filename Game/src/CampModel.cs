/*
 * Registers two Hero protocol messages, both decoded as ResultMedalValue, and handles their
 * responses. requestAdvaceHero stores the hero id and sends Hero_Evolute. On success, the callback
 * keeps the talents and medal data, notifies "CampUpLevel" and may start a one-time guide.
 * GetMedal sends Hero_GetMedals, and its callback stores the medals and notifies "GetMedals". A
 * failed response of either kind shows the server message.
 */
using UnityEngine;
using System.Collections.Generic;

public class CampModel : Model
{
	SocketManager mSocketManager;

	/// <summary>
	/// The id of the last hero sent for advancement, which the callback looks up. If two requests
	/// are in flight, both responses use the later id.
	/// </summary>
	public int mHeroId;

	public MedalValue MedalData;

	public List<string> newTalent;

	public CampModel()
	{
		mSocketManager = SocketManager.GetInstance();
		mSocketManager.RegisterProtocol( ( int )ProtocalType.Hero, ( int )HeroProtocal.Hero_Evolute, typeof( ResultMedalValue ) );
		mSocketManager.RegisterCallback( ( int )ProtocalType.Hero, ( int )HeroProtocal.Hero_Evolute, AdvanceHeroCallBack, true );

		mSocketManager.RegisterProtocol( ( int )ProtocalType.Hero, ( int )HeroProtocal.Hero_GetMedals, typeof( ResultMedalValue ) );
		mSocketManager.RegisterCallback( ( int )ProtocalType.Hero, ( int )HeroProtocal.Hero_GetMedals, GetMedalCallBack, true );
	}

	public void requestAdvaceHero(int id)
	{
		ASObject obj = new ASObject();
		obj["hero_id"] = id;

		mHeroId = id;

		mSocketManager.PushMessage( ( int )ProtocalType.Hero, ( int )HeroProtocal.Hero_Evolute, obj );
	}
	
	void AdvanceHeroCallBack(ASObject response, ASObject request)
	{
		ResultMedalValue rre = response["data"] as ResultMedalValue;
		if(rre.actionResult.result == 1)
        {
			newTalent = new List<string>();
			// Each int in the result array is kept as a string, replacing the previous newTalent
			// list.
			for ( int i = 0; i < rre.actionResult.resultIntArray.Length; i++ )
			{
				newTalent.Add( rre.actionResult.resultIntArray[i].ToString() );
			}
			MedalData = rre.mDedal;
			NotifyAnObserver("CampUpLevel", rre.mDedal);
			// One-time guides are tracked per user id in PlayerPrefs. A quality-2 hero starts
			// guide 7400 the first time and a quality-3 hero starts guide 8100. The method returns
			// once a guide starts, so at most one runs per response.
			string key = "campC_" + GlobalModel.GetUser().id;
			if (!PlayerPrefs.HasKey(key))
			{
				GeneralsItemValue hero = GetHeroInfo(mHeroId);
				if (hero != null && hero.hero.quality_id == 2)
				{
					PlayerPrefs.SetInt(key, 1);
					PlayerPrefs.Save();
					ModelManager.GetModel<GuideModel>().Execute(7400);
					return;
				}
			}
			key = "campB_" + GlobalModel.GetUser().id;
			if (!PlayerPrefs.HasKey(key))
			{
				GeneralsItemValue hero = GetHeroInfo(mHeroId);
				if (hero != null && hero.hero.quality_id == 3)
				{
					PlayerPrefs.SetInt(key, 1);
					PlayerPrefs.Save();
					ModelManager.GetModel<GuideModel>().Execute(8100);
					return;
				}
			}
		}
		else
		{
			LabelAlert.Show( ActionResult.PrintMsg( rre.actionResult.msg ), null, 1.5f, 888 );
		}
	}

	GeneralsItemValue GetHeroInfo(int heroId)
	{
		var globalMdel = ModelManager.GetModel<GlobalModel>();
		// Linear search that returns null when the id is not in the collection.
		for (int i = 0; i < globalMdel.mHeroCollection.Count; i++)
		{
			if ((globalMdel.mHeroCollection[i] as GeneralsItemValue).hero.hero_id == heroId)
			{
				return globalMdel.mHeroCollection[i] as GeneralsItemValue;
			}
		}
		return null;
	}

	public void GetMedal()
	{
		mSocketManager.PushMessage( ( int )ProtocalType.Hero, ( int )HeroProtocal.Hero_GetMedals, null );
	}

	void GetMedalCallBack(ASObject response, ASObject request)
	{
		ResultMedalValue rre = response["data"] as ResultMedalValue;
		if(rre.actionResult.result == 1)
		{
			MedalData = rre.mDedal;
			NotifyAnObserver("GetMedals",MedalData);
		}
		else
		{
			LabelAlert.Show( ActionResult.PrintMsg( rre.actionResult.msg ), null, 1.5f, 888 );
		}
	}
}
