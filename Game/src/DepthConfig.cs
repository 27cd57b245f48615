/*
 * Fixed integer depths for windows, tabs, popups, battle layers and alerts, ranging from 8 up to
 * 888.
 */
using UnityEngine;

public class DepthConfig {
	public const int Alert = 888;
	public const int Popup = 50;
	public const int Battle = 200;
	public const int BattleEffect = 220;
	public const int TeamBattle = 110;
	public const int Window = 8;
	public const int TabSelect = 11;
	public const int TabUnSelect = 9;
}
