/*
 * Client-side copy of a HeroValue, built by a constructor that copies its scalar fields one by
 * one. It is not a protobuf contract. The extra fields (is_tranning, is_on and the three lists) do
 * not come from HeroValue; the constructor sets them to zero or to empty lists.
 */
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;
using LitJson;

public class HeroValueCache
{
	public int tid;
		
	public int user_id;
		
	public int hero_id;

	public int star;
	
	public int quality_id;
	
	public int level;
	
	public int exp;
	
	public int commander_added;
	
	public int strength_added;
	
	public int intelligence_added;
	
	public int skill_id;
	
	public int skill_lv;
	
	public int skill_exp;
	
	public int talent_refresh_count;
	
	public int talent_refresh_time;
	
	public string talent_id_arr;
	
	public int is_counsellor;
	
	public int status;
	
	public int is_on;
	
	public List<ItemValue> hasPut;
	
	public int is_tranning;
	
	public List<HeroMedicamentValue> medicamentValue;
	
	public List<StoneFuInfoVOListValue> runeValue;
	
	/// <summary>
	/// Requires a non-null data; reading data.id on null throws NullReferenceException before any
	/// field is set.
	/// </summary>
	public HeroValueCache(HeroValue data)
	{
		// The record's own id lands in tid, while hero_id is copied separately on its own line.
		tid = data.id;
		user_id = data.user_id;
		hero_id= data.hero_id;
		star = data.star;
		quality_id = data.quality_id;
		level = data.level;
		exp = data.exp;
		commander_added = data.commander_added;
		strength_added = data.strength_added;
		intelligence_added = data.intelligence_added;
		skill_id = data.skill_id;
		skill_lv = data.skill_lv;
		skill_exp = data.skill_exp;
		talent_refresh_count = data.talent_refresh_count;
		talent_refresh_time = data.talent_refresh_time;
		talent_id_arr = data.talent_id_arr;
		is_counsellor = data.is_counsellor;
		status = data.status;	
		// Training and on-state flags start at 0 rather than being read from data.
		is_tranning = 0;
		is_on = 0;
		// Fresh empty lists let callers Add without null checks; nothing from data fills them
		// here.
		hasPut = new List<ItemValue>();
		medicamentValue = new List<HeroMedicamentValue>();
		runeValue = new List<StoneFuInfoVOListValue>();
	}
}
