using UnityEngine;
[System.Serializable]
public enum WeponType
{
	/// <summary>
	/// Values index Globals.weponData; pickups draw 2 to 12.
	/// </summary>
	NORMAL		= 0,
	DUAL_NORMAL,
	WAVE,
	DUAL_WAVE,
	ELECTRIC,
	DUAL_ELECTRIC,
	ARROUND,
	CURVE,
	CURVE_DUAL,
	CURVE_COMBO,
	CURVE_COMBO_DUAL,
	SPOT_SHOOT,
	NORMAL_FIRE
}
