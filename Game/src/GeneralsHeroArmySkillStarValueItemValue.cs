/*
 * Plain data holder pairing a hero value with an integer effect type and index.
 */
using UnityEngine;
using LitJson;

public class GeneralsHeroArmySkillStarValueItemValue {


    public HeroValue hero;

    public int effect_type;

    public int index;
}
