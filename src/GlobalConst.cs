/*
 * Holds game-wide tuning values and identifiers as constants and static read-only fields. The HUD
 * classes read the formation count, the health thresholds and the health-bar timing from here.
 */
using UnityEngine;

public static class GlobalConst {
	public static readonly float REQ_SPEED=1.3f;

	public const float GRAVITY = 98.1f;
	public const float FRICTION = 0.15f;
	public const float GROUND_FRICTION = 0.9f;
	public const float CAMERA_MIN_SIZE = 5.5f;
	public const float CAMERA_INCREASE_SIZE = 0.5f;
	public const float TRAIL_START_WIDTH = 0.5f;
	public const float BASE_EXPLOSIVE_MOMENTUM = 2.0f * 1000;
	public const float LERP_COLOR_TIME = 5f * 0.01f;
	public const float CROSS_COLOR_TIME = 11f * 0.01f;
	/// <summary>
	/// HUDHealthBar uses this many seconds both for how long the bar stays visible after a change
	/// and for how long it blinks.
	/// </summary>
	public const float HBLINK_COLOR_TIME = 1.5f;
	public const float CROSSFADE_COLOR_TIME = 0.2f;
	public const float CROSSFADE_HELATH_TIME = 0.2f;

	public const int MAX_LEVELS=250;
	public const int MAX_REASEARCH=3;
	public const int MAX_FORMATIONS=4;
	public const int MONEY_CONSTRAINT=300;
	public const int MONEY_INIT=0;
	public const string AMMO_UNLIMIT="ammo unlimit";
	/// <summary>
	/// HUDHealthBar turns the fill red below this fraction of max health and keeps the bar always
	/// shown at or below it. For example, 30 of 100 gives 0.3, which is red.
	/// </summary>
	public static readonly float HEALTH_LOW_RATE=0.4f;
	public static readonly float HEALTH_MIDDLE_RATE=0.6f;
	public const int TEAM_FREE2ALL = -1;
	public const int TEAM_NEUTRAL=0;
	public const int TEAM_PLAYER=1;
}
