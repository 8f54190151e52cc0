using UnityEngine;

/// <summary>
/// Plays one AnimClip at a time over the time given to Update.
/// </summary>
public class AnimController
{
	AnimClip	clip;
	float		time;

	// Restarts from the clip's first frame.
	public void SetClip(AnimClip _clip)
	{
		clip = _clip;
		time = 0;
	}

	public void Update(float deltaTime)
	{
		time += deltaTime;
	}

	public int GetFrame()
	{
		int	index = (int)(time * clip.fps);
		if (clip.loop < 0)
			index %= FrameCount();
		else if (index >= FrameCount())
			index = FrameCount() - 1;

		return clip.end >= clip.start ? clip.start + index : clip.start - index;
	}

	// A clip that plays once is finished when its last frame shows; a repeating one never is.
	public bool IsFinished()
	{
		return clip.loop >= 0 && (int)(time * clip.fps) >= FrameCount() - 1;
	}

	int FrameCount()
	{
		return (clip.end >= clip.start ? clip.end - clip.start : clip.start - clip.end) + 1;
	}
}
