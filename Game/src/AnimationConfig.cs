/*
 * Holds the string pieces that name animation clips: state prefixes and direction prefixes that
 * end in an underscore, and three names without one. Below them, parallel per-state arrays give
 * each state's frame rate, whether it loops and its prefix, indexed 0 to 7 from stand to die. A
 * direction array lists the eight directions plus an empty entry.
 */
using UnityEngine;

public class AnimationConfig {
	public const string STAND = "stand_";
	public const string MOVE = "move_";
	public const string ATTACK = "attack_";
	public const string ATTACK2 = "attack2_";
	public const string READY = "ready_";
	public const string CAST = "cast_";
	/// <summary>
	/// BEHIT is state 6 in the per-state arrays, and its prefix is kicked_.
	/// </summary>
	public const string BEHIT = "kicked_";
	public const string UP = "up_";
	public const string DOWN = "down_";
	public const string LEFT = "left_";
	public const string RIGHT = "right_";
	public const string LEFTUP = "leftup_";
	/// <summary>
	/// LEFTDOWN and RIGHTUP use the prefixes fore_ and back_, not names built from their
	/// directions.
	/// </summary>
	public const string LEFTDOWN = "fore_";
	public const string RIGHTUP = "back_";
	public const string RIGHTDOWN = "rightdown_";
	public const string FIRE = "fire";
	public const string FLY = "fly";
	public const string HIT = "hit";
	
	/*
	 * 0=stand 站立时帧率
	 * 1=move  移动时帧率
	 * 2=attack 攻击时帧率
	 * 3=attack2 连续普通时帧率 
	 * 4=ready  进入战斗状态帧率
	 * 5=cast
	 * 6=被击
	 * 7=die 死亡帧率
	 */
	public static int[] STATE_RATE = { 6, 8, 8, 8, 6, 8, 1,0};
	
	/*
	 * 每个状态是否循环
	 */
	public static bool[] STATE_LOOP = { true, true, false, false, true , false,false,false};
	
	/*
	 * 动作名称
	 */
	public static string[] STATE_STR = { STAND, MOVE, ATTACK, ATTACK2, READY ,CAST,BEHIT,""};
	
	/*
	 * 方向
	 */
	public static string[] DIRE_STR = { UP, DOWN, LEFT, RIGHT, LEFTUP, LEFTDOWN, RIGHTUP, RIGHTDOWN, ""};

}
