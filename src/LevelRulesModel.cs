/*
 * Idle-time rules for a level; a positive idleTime turns on move timing in CurrentLevelModel.
 */
using System;

[System.Serializable]
public class LevelRulesModel {
	public float idleTime;
	public int idleTimeMovePenalty;
	public int idleTimeTimePenalty;
}
