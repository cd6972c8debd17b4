/*
 * Defines named string keys for game events, so that senders and listeners share one spelling.
 * They are grouped as object lifecycle, agent and player state changes, and overall game flow.
 */
using UnityEngine;

public static class MessageTypes
{
    /// <summary>
    /// Object keys mark something appearing in or leaving play.
    /// </summary>
    public static readonly string ObjAppear = "OBJ_APPEAR";
    public static readonly string ObjDisappear = "OBJ_DISAPPEAR";

    /// <summary>
    /// Death, low blood, level, score and money keys for agents and the player.
    /// </summary>
    public static readonly string AgentDie = "AGENT_DIE";
    public static readonly string PlayerDie = "PLAYER_DIE";
    public static readonly string PlayerLowBlood = "PLAYER_LOWBLOOD";
    public static readonly string PlayerUpgradeLevel = "PLAYER_UPGRADE_LEVEL";
    public static readonly string PlayerUpdateScore = "PLAYER_UPDATE_SCORE";
    public static readonly string PlayerUpdateMoney = "PLAYER_UPDATE_MONEY";

    /// <summary>
    /// Flow keys cover the game from ready and start through pause, resume, restart, match, victory
    /// and over.
    /// </summary>
    public static readonly string GameStart = "GAME_START";
    public static readonly string GameReady = "GAME_READY";
    public static readonly string GameOver = "GAME_OVER";
    public static readonly string GameVictory = "GAME_VICTORY";
    public static readonly string GamePause = "GAME_PAUSE";
    public static readonly string GameResume = "GAME_RESUME";
    public static readonly string GameRestart = "GAME_RESTART";
    public static readonly string GameMatch = "GAME_MATCH";
}
