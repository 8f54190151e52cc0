using UnityEngine;
[System.Serializable]
public enum JoystickType
{
	/// <summary>
	/// The four screen edges run from 0, so a player number casts to its edge; AI planes have no
	/// joystick.
	/// </summary>
	Left		= 0,
	Right,
	Middle,
	Team,
	AI
}
