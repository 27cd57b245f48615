/*
 * String constants naming production-center events; each value equals its name, so matching the
 * literal or the constant gives the same result.
 */
using UnityEngine;

/// <summary>
/// Event names passed to eventHandler by the production-center item renderers; listeners compare
/// these exact strings.
/// </summary>
public class ProductionCenterEventType
{
    public const string GET_PRODUCTION_INFO_SUCCEED = "GET_PRODUCTION_INFO_SUCCEED";
    public const string SELECT_TECHNOLOGY = "SELECT_TECHNOLOGY";
    public const string UPGRADE_TECHNOLOGY = "UPGRADE_TECHNOLOGY";
    public const string GET_PRODUCTION_UPGRADE_SUCCEED = "GET_PRODUCTION_UPGRADE_SUCCEED";
    /// <summary>
    /// Raised when a card with get == 1 is clicked; other card clicks raise SELECT_TECHNOLOGY.
    /// </summary>
    public const string GET_TECHNOLOGY_REWARD = "GET_TECHNOLOGY_REWARD";
    public const string BUY_ITEM_USED = "BUY_ITEM_USED";
    public const string ON_CLICK_BIG_MAP_RESOURCE = "ON_CLICK_BIG_MAP_RESOURCE";
    /// <summary>
    /// Raised once when an XmlCenter card's dtime countdown reaches zero.
    /// </summary>
    public const string GET_REWARD_COOL_TIMEUP = "GET_REWARD_COOL_TIMEUP";

    public const string GET_SPEED_UP_SUCCEED = "GET_SPEED_UP_SUCCEED";
    public const string GET_TECHNOLOGY_REWARD_SUCCEED = "GET_TECHNOLOGY_REWARD_SUCCEED";

    public const string GET_SPEED_UP_FREE_SUCCEED = "GET_SPEED_UP_FREE_SUCCEED";
    public const string GET_LEVEL_UP_SUCCEED = "GET_LEVEL_UP_SUCCEED";
}
