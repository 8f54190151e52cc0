using UnityEngine;
[System.Serializable]
public enum WarMode
{
	/// <summary>
	/// ROUND (Quick Single) and GROUP (Individual War) give each player a plane of its own;
	/// VERSUS (Team War) plays two teams.
	/// </summary>
	ROUND		= 0,
	GROUP,
	VERSUS,
	Conquest
}
