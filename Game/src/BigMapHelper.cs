/*
 * Static helpers for the big map. They convert between cell indices and scene positions, keep a
 * window of cells on the map, test segment crossing and compute march time. They also work out
 * expedition army size and hero bonus totals, and supply sort orders for heroes and soldier types.
 * The expedition values parse the comma-separated entry bigmap_expedition_config: index 0 scales
 * with user level, 1 with a tech level and 3 with office prestige, and index 2 is not read here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BigMapHelper {
	
	/// <summary>
	/// Cell indices run from 0 up to but not including CELL_MAX, and the window clamps below end a
	/// window no later than this bound.
	/// </summary>
	public const int CELL_MAX = 401;
	
	/// <summary>
	/// The 24060 and 20050 offsets used below are 200.5 cells of this width and of CELL_HEIGHT, so
	/// cell (200, 200) is centred on the origin.
	/// </summary>
	public const int CELL_WIDTH = 120;
	
	public const int CELL_HEIGHT = 100;
	
	private static Color[] mColor = new Color[] {
		new Color(0, 0.5f, 1),
		new Color(0, 1, 1),
		new Color(1, 0.7f, 0)
	};
	
	/// <summary>
	/// Ranks heroes by gout ascending, then by star, quality_id and level descending, with hero_id
	/// ascending as the last tie-break.
	/// </summary>
	public class HeroValueComparer : IComparer, IComparer<BigMapHeroValue> {
		private static HeroValueComparer mInstance;

		public int Compare(object objA, object objB) {
			BigMapHeroValue valueA = objA as BigMapHeroValue;
			BigMapHeroValue valueB = objB as BigMapHeroValue;
			int value = valueA.hero.gout.CompareTo(valueB.hero.gout);
			if (value == 0) {
				// Operands are swapped from here on so that higher values come first; star 5
				// against star 3 gives -1, so the 5-star hero sorts earlier.
				value = valueB.hero.star.CompareTo(valueA.hero.star);
			}
			if (value == 0) {
				value = valueB.hero.quality_id.CompareTo(valueA.hero.quality_id);
			}
			if (value == 0) {
				value = valueB.hero.level.CompareTo(valueA.hero.level);
			}
			if (value == 0) {
				value = valueA.hero.hero_id.CompareTo(valueB.hero.hero_id);
			}
			return value;
		}
		
		public int Compare(BigMapHeroValue valueA, BigMapHeroValue valueB) {
			int value = valueA.hero.gout.CompareTo(valueB.hero.gout);
			if (value == 0) {
				value = valueB.hero.star.CompareTo(valueA.hero.star);
			}
			if (value == 0) {
				value = valueB.hero.quality_id.CompareTo(valueA.hero.quality_id);
			}
			if (value == 0) {
				value = valueB.hero.level.CompareTo(valueA.hero.level);
			}
			if (value == 0) {
				value = valueA.hero.hero_id.CompareTo(valueB.hero.hero_id);
			}
			return value;
		}
		
		public static HeroValueComparer Instance {
			get {
				if (mInstance == null) {
					mInstance = new HeroValueComparer();
				}
				return mInstance;
			}
		}
	}
	
	/// <summary>
	/// Ranks soldier types by the s_lv of their XmlSTrain row, highest first, with s_id ascending
	/// breaking ties; each comparison looks up both rows by id.
	/// </summary>
	public class ArmyValueComparer1 : IComparer, IComparer<ArenaSoldierValue> {
		
		private static ArmyValueComparer1 mInstance;
		
		public int Compare(object objA, object objB) {
			ArenaSoldierValue valueA = objA as ArenaSoldierValue;
			ArenaSoldierValue valueB = objB as ArenaSoldierValue;
			XmlSTrain armyA = XmlModel.Get<XmlSTrain>(valueA.id);
			XmlSTrain armyB = XmlModel.Get<XmlSTrain>(valueB.id);
			int value = armyB.s_lv.CompareTo(armyA.s_lv);
			if (value == 0) {
				value = armyA.s_id.CompareTo(armyB.s_id);
			}
			return value;
		}
		
		public int Compare(ArenaSoldierValue valueA, ArenaSoldierValue valueB) {
			XmlSTrain armyA = XmlModel.Get<XmlSTrain>(valueA.id);
			XmlSTrain armyB = XmlModel.Get<XmlSTrain>(valueB.id);
			int value = armyB.s_lv.CompareTo(armyA.s_lv);
			if (value == 0) {
				value = armyA.s_id.CompareTo(armyB.s_id);
			}
			return value;
		}
		
		public static ArmyValueComparer1 Instance {
			get {
				if (mInstance == null) {
					mInstance = new ArmyValueComparer1();
				}
				return mInstance;
			}
		}
	}
	
	public class ArmyValueComparer2 : IComparer, IComparer<ArenaSoldierValue> {
		
		private static ArmyValueComparer2 mInstance;
		
		public int Compare(object objA, object objB) {
			ArenaSoldierValue valueA = objA as ArenaSoldierValue;
			ArenaSoldierValue valueB = objB as ArenaSoldierValue;
			XmlSTrain armyA = XmlModel.Get<XmlSTrain>(valueA.id);
			XmlSTrain armyB = XmlModel.Get<XmlSTrain>(valueB.id);
			int value = armyB.s_weight.CompareTo(armyA.s_weight);
			if (value == 0) {
				value = armyA.s_id.CompareTo(armyB.s_id);
			}
			return value;
		}
		
		public int Compare(ArenaSoldierValue valueA, ArenaSoldierValue valueB) {
			XmlSTrain armyA = XmlModel.Get<XmlSTrain>(valueA.id);
			XmlSTrain armyB = XmlModel.Get<XmlSTrain>(valueB.id);
			int value = armyB.s_weight.CompareTo(armyA.s_weight);
			if (value == 0) {
				value = armyA.s_id.CompareTo(armyB.s_id);
			}
			return value;
		}
		
		public static ArmyValueComparer2 Instance {
			get {
				if (mInstance == null) {
					mInstance = new ArmyValueComparer2();
				}
				return mInstance;
			}
		}
	}
	
	/// <summary>
	/// Centre of cell (x, y) with y negated so rows grow downward; (0, 0) gives (-24000, 20000) and
	/// (200, 200) gives (0, 0).
	/// </summary>
	public static Vector3 GetPositionFromXY(int x, int y) {
		Vector3 pos = new Vector3();
		pos.x = x * CELL_WIDTH + CELL_WIDTH / 2f - 24060f;
		pos.y = -(y * CELL_HEIGHT + CELL_HEIGHT / 2f - 20050f);
		return pos;
	}
	
	/// <summary>
	/// FloorToInt rounds toward negative infinity, so a shifted value of -0.5 becomes cell -1
	/// rather than 0; at (0, 0) both axes give 200.5, floored to 200.
	/// </summary>
	public static BigMapModel.Point GetXYFromPosition(float xPos, float yPos) {
		BigMapModel.Point pos = new BigMapModel.Point();
		//注意取到整数问题，先转换成float,再处理,
		pos.x = Mathf.FloorToInt( (-xPos + 24060f)/ CELL_WIDTH );
		pos.y = Mathf.FloorToInt((yPos + 20050f)/ CELL_HEIGHT);
		return pos;
	}
	
	/// <summary>
	/// Centres a window of offsetX by offsetY cells on center, then clamps it: Max keeps the start
	/// at 0 or above and Min keeps start plus size within CELL_MAX. For example, center.x 395 with
	/// offsetX 20 gives 385, which is clamped to 381.
	/// </summary>
	public static BigMapModel.Point GetTopLeftXY(BigMapModel.Point center, int offsetX, int offsetY) {
		BigMapModel.Point pos = new BigMapModel.Point();
		pos.x = Mathf.Min(BigMapHelper.CELL_MAX - offsetX, Mathf.Max(0, center.x - offsetX / 2));
		pos.y = Mathf.Min(BigMapHelper.CELL_MAX - offsetY, Mathf.Max(0, center.y - offsetY / 2));
		return pos;
	}
	
	public static BigMapModel.Point GetVisibleStartXY(Transform trans, int offsetX, int offsetY) {
		Vector3 localPos = trans.localPosition;
		BigMapModel.Point point = (GetXYFromPosition(localPos.x, localPos.y));
		BigMapModel.Point pos = new BigMapModel.Point();
		pos.x = Mathf.Min(BigMapHelper.CELL_MAX - offsetX, Mathf.Max(0, point.x - offsetX / 2));
		pos.y = Mathf.Min(BigMapHelper.CELL_MAX - offsetY, Mathf.Max(0, point.y - offsetY / 2));
		return pos;
	}
	
	public static Vector3 GetOffsetPosition(Vector3 pos) {
		pos.x = pos.x - 24060f;
		pos.y = pos.y + 20050f;
		return pos;
	}

	/// <summary>
	/// The four bounding-box checks reject segments whose extents don't overlap. The cross-product
	/// checks then reject if cc and dd lie strictly on one side of aa-bb, or aa and bb strictly on
	/// one side of cc-dd. A zero product passes, so touching endpoints and collinear overlaps count
	/// as crossing.
	/// </summary>
	public static bool Intersect2(BigMapModel.Point aa, BigMapModel.Point bb, BigMapModel.Point cc, BigMapModel.Point dd) {
		if (Mathf.Max(aa.x, bb.x) < Mathf.Min(cc.x, dd.x)) {
			return false;
		}
		if (Mathf.Max(aa.y, bb.y) < Mathf.Min(cc.y, dd.y)) {
			return false;
		}
		if (Mathf.Max(cc.x, dd.x) < Mathf.Min(aa.x, bb.x)) {
			return false;
		}
		if (Mathf.Max(cc.y, dd.y) < Mathf.Min(aa.y, bb.y)) {
			return false;
		}
		if (mult(cc, bb, aa) * mult(bb, dd, aa) < 0) {
			return false;
		}
		if (mult(aa, dd, cc) * mult(dd, bb, cc) < 0) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Cross product of (a - c) and (b - c); it is zero when the three points are collinear, and
	/// its sign flips if a and b swap.
	/// </summary>
	private static float mult(BigMapModel.Point a, BigMapModel.Point b, BigMapModel.Point c) {
		return (a.x - c.x) * (b.y - c.y) - (b.x - c.x) * (a.y - c.y);
	}
	
	/// <summary>
	/// Straight-line cell distance from the main city to the target, times move_basc for this type,
	/// rounded up. City (0, 0), target (3, 4) and move_basc 2.5 give 12.5, returned as 13.
	/// </summary>
	public static int GetMoveTime(int targetX, int targetY, int type) {
		BigMapModel model = ModelManager.GetModel<BigMapModel>();
		XmlMovebasc movebasc = XmlModel.Get<XmlMovebasc>(type);
		BigMapMainCityInfoListValue city = model.GetMainCity();
		Vector3 cityPos = new Vector3(city.x, city.y);
		Vector3 targetPos = new Vector3(targetX, targetY);
		return Mathf.CeilToInt(Vector3.Distance(cityPos, targetPos) * movebasc.move_basc);
	}
	
	// expedition hero config
	
	public static int ArmySizeUserLevelBuff {
		get {
			// Split always yields at least one element, so index 0 exists even for an empty entry;
			// if parsing fails, TryParse leaves value at 0.
			string[] config = XmlModel.GetLanguage("bigmap_expedition_config").Split(',');
			int value = 0;
			int.TryParse(config[0], out value);
			UserValue user = GlobalModel.GetUser();
			return user.level * value;
		}
	}
	
	public static int ArmySizeTechBuff {
		get {
			string[] config = XmlModel.GetLanguage("bigmap_expedition_config").Split(',');
			int value = 0;
			int techLvl = ModelManager.GetModel<TrainingModel>().GetTechLevelByID(19000034);
			if (config.Length >= 2) {
				int.TryParse(config[1], out value);
			} else {
				Debug.LogError("xml 配置漏项");
			}
			return techLvl * value;
		}
	}
	
	public static int ArmySizeOfficeBuff {
		get {
			string[] config = XmlModel.GetLanguage("bigmap_expedition_config").Split(',');
			int value = 0;
			if (config.Length >= 4) {
				int.TryParse(config[3], out value);
			} else {
				Debug.LogError("xml 配置漏项");
			}
			CityModel model = ModelManager.GetModel<CityModel>();
			UserValue uservalue = GlobalModel.GetUser();
			// The first office for the user's prestige points supplies prestige_id, the multiplier
			// for entry 3.
			XmlOffice prestige = model.GetOfficeByPoint(uservalue.prestige)[0];
			return prestige.prestige_id * value;
		}
	}
	
	/// <summary>
	/// Sums the three config buffs plus addition, scales the sum by 1 + the model's soldier buff
	/// and rounds up. int.Parse is used with no length check, so an entry with fewer than four
	/// items or a non-number throws. For example, 10×100 + 2×500 + 0 + 3×50 = 2150, which becomes
	/// 3225 with a buff of 0.5.
	/// </summary>
	public static int CalculateSoldierNum(int addition) {
		string[] config = XmlModel.GetLanguage("bigmap_expedition_config").Split(',');
		BigMapModel model = ModelManager.GetModel<BigMapModel>();
		float debuff = model.GetSoliderBuff();

		int techLvl = ModelManager.GetModel<TrainingModel>().GetTechLevelByID(19000034);
		
		int levelBuff = int.Parse(config[0]);
		int techBUff = int.Parse(config[1]);

		int officeBuff = int.Parse(config[3]);
		CityModel cityModel = ModelManager.GetModel<CityModel>();
		UserValue user = GlobalModel.GetUser();
		XmlOffice prestige = cityModel.GetOfficeByPoint(user.prestige)[0];
		
		return Mathf.CeilToInt((user.level * levelBuff + prestige.prestige_id * officeBuff + addition + techLvl * techBUff) * (1 + debuff));
	}

	/// <summary>
	/// Each hero adds its first 1, 2 or 3 Army_skills, for quality_id below 2, 2 to 3, and 4 or
	/// more. Skills with if_show 0 are skipped. A value is the config number ×
	/// GetHeroFactor(new_star) / 10, so 30 at new_star 3 gives 12. Result entries are keyed by
	/// skill id, in first-seen order.
	/// </summary>
	public static List<BigMapHeroAdditionValue> CalculateHeroAddition(List<BigMapHeroValue> list) {
		Dictionary<string, BigMapHeroAdditionValue> dictionary = new Dictionary<string, BigMapHeroAdditionValue>();
		List<BigMapHeroAdditionValue> additions = new List<BigMapHeroAdditionValue>();
		for (int i = 0; i < list.Count; i++) {
			XmlHero hero = XmlModel.Get<XmlHero>(list[i].hero.hero_id);
			string[] skills = hero.Army_skills;
			string[] values = hero.Armyskill_values;
			
			int skillCount = list[i].hero.quality_id >= 2 ? (list[i].hero.quality_id >= 4 ? 3 : 2) : 1;
			for (int j = 0; j < skillCount; j++) {
				XmlHeroAdditionDesc desc = XmlModel.Get<XmlHeroAdditionDesc>(skills[j]);
				if (desc.if_show == 0) {
					continue;
				}
				float value = int.Parse(values[j]) * GetHeroFactor(list[i].hero.new_star) / 10.0f;
				// The dictionary and the returned list share each entry object, so adding to the
				// dictionary's value also updates the list.
				if (!dictionary.ContainsKey(skills[j])) {
					BigMapHeroAdditionValue add = new BigMapHeroAdditionValue();
					add.id = int.Parse(skills[j]);
					add.name = desc.desc;
					add.value = value;
					add.type = desc.type;
					dictionary.Add(skills[j], add);
					additions.Add(add);
				} else {
					dictionary[skills[j]].value += value;
				}
			}
		}
		return additions;
	}
	
	/// <summary>
	/// Returns 1 at 1 star or fewer, doubles up to 8 at 4 stars, and gives 20 above that.
	/// </summary>
	public static int GetHeroFactor(int newStar) {
		if (newStar <= 1) {
			return 1;
		} else if (newStar == 2) {
			return 2;
		} else if (newStar == 3) {
			return 4;
		} else if (newStar == 4) {
			return 8;
		}
		return 20;
	}
	
	/// <summary>
	/// Counts the thresholds the town level reaches, so the list needn't be sorted; "1,5,10" at
	/// town level 7 gives 2.
	/// </summary>
	public static int MaxExpeditionHeroCount {
		get {
			int count = 0;
			int townLevel = ModelManager.GetModel<CityModel>().townLevel;
			string[] config = XmlModel.GetLanguage("bigmap_expedition_hero_config").Split(',');
			for (int i = 0; i < config.Length; i++) {
				if (townLevel >= int.Parse(config[i])) {
					count += 1;
				}
			}
			return count;
		}
	}
	
	public static void ShowChat(string name, int x, int y) {
		ChatPositionValue position = new ChatPositionValue();
		position.name = name;
		position.x = x;
		position.y = y;
		ChatModel model = ModelManager.GetModel<ChatModel>();
		model.DefaultPosition = position;
		if (model.DefaultChannel == 3) {
			model.DefaultChannel = 2;
		}
		ModuleManager.Show("Chat", false);
	}

	public static string GetGroundName(int type) {
		XmlGroundBuild xml = XmlModel.Get<XmlGroundBuild>(type);
		if (xml == null) {
			return string.Empty;
		}
		return xml.name;
	}
	
	public static Color GetColor(int type) {
		if (type < mColor.Length) {
			return mColor[type];
		}
		return Color.white;
	}
}
