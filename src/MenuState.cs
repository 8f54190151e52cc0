/*
 * Names the menu screens as serializable values numbered upward from 0.
 */
using UnityEngine;
[System.Serializable]
public enum MenuState
{
	MAIN		= 0,
	INDIVIDUAL_WAR,
	QUICK_SINGLE,
	TEAM_WAR,
	HELP,
	MORE_GAMES
}
