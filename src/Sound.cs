/*
 * Identifies each game sound effect. SIZE follows the last entry, so it equals the count of
 * sounds, which is 13.
 */
using UnityEngine;
[System.Serializable]
public enum Sound
{
	BULLET	= 0,

	MISSILE,
	
	PLANE_BLAST,
	
	PLANE_COLLISION,
	
	MISSILE_COLLISION,
	
	PLANE_MISSILE_COLLISION,
	
	PLANE_LEFT,
	
	PLANE_RIGHT,

	POWERUP_SPAWN,

	POWERUP_COLLECT,

	THUNDER,
	
	BUTTON,
	
	GAME_OVER,
	
	SIZE
}
