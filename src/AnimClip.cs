using UnityEngine;

/// <summary>
/// Frames start to end (backwards when start is after end) at fps; loop -1 repeats for ever and 0
/// plays once.
/// </summary>
public class AnimClip
{
	public int	start;
	public int	end;
	public float	fps;
	public int	loop;

	public AnimClip(int _start, int _end, float _fps, int _loop)
	{
		start = _start;
		end = _end;
		fps = _fps;
		loop = _loop;
	}
}
