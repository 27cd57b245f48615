/*
 * Adds reward amounts to the tavern crystal counts and the camp medal counts. UpdataCrystalNum
 * takes either a reward string or a CommonRewardValue array and applies the same mapping to both:
 * type 10 adds to b_num, 11 to p_num, and 13, 14 and 15 to the copper, sliver and gold medal
 * fields. Type 23 converts a hero into crystals using that hero's cost_crystal entry. Counters
 * whose model data is null are skipped, and unknown types are ignored.
 */
using UnityEngine;

public class TavernHolyWaterController : Controller
{
    /// <summary>
    /// Any other argument type, null included, changes nothing, because both branches begin with a
    /// type test.
    /// </summary>
    public static void UpdataCrystalNum(object value)
    {
        if (value is string)
        {
            // String form: entries are separated by '|' and fields by ','. Field 0 is the type,
            // field 1 the hero id for type 23, and field 2 the amount, so "10,0,5|13,0,2" adds 5
            // to b_num and 2 to copper_medal.
            string[] str = ((string)value).Split('|');
            for (int i = 0; i < str.Length; i++)
            {
                string[] str1 = str[i].Split(',');
                if (str1[0].Equals("10"))
                {
                    if (ModelManager.GetModel<TavernModel>().mCrystalValue != null)
                    {
                        // int.Parse throws on a non-numeric amount, and for types 10 to 15 an
                        // entry with fewer than three fields throws when str1[2] is read.
                        ModelManager.GetModel<TavernModel>().mCrystalValue.b_num += int.Parse(str1[2]);
                    }
                }
                if (str1[0].Equals("11"))
                {
                    if (ModelManager.GetModel<TavernModel>().mCrystalValue != null)
                    {
                        ModelManager.GetModel<TavernModel>().mCrystalValue.p_num += int.Parse(str1[2]);
                    }
                }
                if (str1[0].Equals("13"))
                {
                    if (ModelManager.GetModel<CampModel>().MedalData != null)
                    {
                        ModelManager.GetModel<CampModel>().MedalData.copper_medal += int.Parse(str1[2]);
                    }
                }
                if (str1[0].Equals("14"))
                {
                    if (ModelManager.GetModel<CampModel>().MedalData != null)
                    {
                        ModelManager.GetModel<CampModel>().MedalData.sliver_medal += int.Parse(str1[2]);
                    }
                }
                if (str1[0].Equals("15"))
                {
                    if (ModelManager.GetModel<CampModel>().MedalData != null)
                    {
                        ModelManager.GetModel<CampModel>().MedalData.gold_medal += int.Parse(str1[2]);
                    }
                }
                // For type 23 only field 1 is read, so two fields are enough; the amount comes
                // from the hero's table row, not from the string.
                if (str1[0].Equals("23"))
                {
                    // The hero must already be in GlobalModel's list; if it is not found, the
                    // entry adds nothing.
                    HeroValue hero = ModelManager.GetModel<GlobalModel>().GetHeroByHeroid(int.Parse(str1[1]));
                    if (hero != null)
                    {
                        XmlHero xmlhero = XmlModel.Get<XmlHero>(hero.hero_id);
                        if (xmlhero != null)
                        {
                            // cost_crystal holds a crystal type and an amount joined by '_':
                            // "11_30" adds 30 to p_num, and a type other than 10 or 11 adds
                            // nothing.
                            string[] xmlstr = xmlhero.cost_crystal.Split('_');
                            if (ModelManager.GetModel<TavernModel>().mCrystalValue != null && int.Parse(xmlstr[0]) == 10)
                            {
                                ModelManager.GetModel<TavernModel>().mCrystalValue.b_num += int.Parse(xmlstr[1]);
                            }
                            if (ModelManager.GetModel<TavernModel>().mCrystalValue != null && int.Parse(xmlstr[0]) == 11)
                            {
                                ModelManager.GetModel<TavernModel>().mCrystalValue.p_num += int.Parse(xmlstr[1]);
                            }
                        }
                    }
                }
            }
        }
        // The array form applies the same mapping, using bid as the type, num as the amount and id
        // as the hero id for type 23.
        if(value is CommonRewardValue[])
        {
            CommonRewardValue[] rewardValue = value as  CommonRewardValue[];
            for (int i = 0; i < rewardValue.Length; i++)
            {
                switch (rewardValue[i].bid)
                {
                    case 10://覆海水晶
                        if (ModelManager.GetModel<TavernModel>().mCrystalValue != null)
                        {
                            ModelManager.GetModel<TavernModel>().mCrystalValue.b_num += rewardValue[i].num;
                        }
                        break;
                    case 11://倾天水晶
                        if (ModelManager.GetModel<TavernModel>().mCrystalValue != null)
                        {
                            ModelManager.GetModel<TavernModel>().mCrystalValue.p_num += rewardValue[i].num;
                        }
                        break;
                    case 13://铜
                        if (ModelManager.GetModel<CampModel>().MedalData != null)
                        {
                            ModelManager.GetModel<CampModel>().MedalData.copper_medal += rewardValue[i].num;
                        }
                        break;
                    case 14://银
                        if (ModelManager.GetModel<CampModel>().MedalData != null)
                        {
                            ModelManager.GetModel<CampModel>().MedalData.sliver_medal += rewardValue[i].num;
                        }
                        break;
                    case 15://金
                        if (ModelManager.GetModel<CampModel>().MedalData != null)
                        {
                            ModelManager.GetModel<CampModel>().MedalData.gold_medal += rewardValue[i].num;
                        }
                        break;
                    case 23://武将
                       // Only this case reads id; every other case ignores it.
                       HeroValue hero = ModelManager.GetModel<GlobalModel>().GetHeroByHeroid(rewardValue[i].id);
                        if (hero != null)
                        {
                            XmlHero xmlhero = XmlModel.Get<XmlHero>(hero.hero_id);
                            if (xmlhero != null)
                            {
                                string[] xmlstr = xmlhero.cost_crystal.Split('_');
                                if (ModelManager.GetModel<TavernModel>().mCrystalValue != null && int.Parse(xmlstr[0]) == 10)
                                {
                                    ModelManager.GetModel<TavernModel>().mCrystalValue.b_num += int.Parse(xmlstr[1]);
                                }
                                if (ModelManager.GetModel<TavernModel>().mCrystalValue != null && int.Parse(xmlstr[0]) == 11)
                                {
                                    ModelManager.GetModel<TavernModel>().mCrystalValue.p_num += int.Parse(xmlstr[1]);
                                }
                            }
                        }
                        break;
                }
            }
        }
    }
}
