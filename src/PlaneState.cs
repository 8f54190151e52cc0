using UnityEngine;
[System.Serializable]
public enum PlaneState
{
	/// <summary>
	/// Values index Globals.planeAnim.
	/// </summary>
	Normal		= 0,
	WingLeft,
	WingRight,
	WingLoop,
	Die,
	DieLoop
}
