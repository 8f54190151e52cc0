using UnityEngine;

/// <summary>
/// A rect in a texture sheet, in pixels from the sheet's top left; an animated image has nFrames
/// frames side by side along x.
/// </summary>
public class ImageData
{
	public int	x;
	public int	y;
	public int	width;
	public int	height;
	public int	nFrames;

	public ImageData(int _x, int _y, int _width, int _height, int _nFrames)
	{
		x = _x;
		y = _y;
		width = _width;
		height = _height;
		nFrames = _nFrames;
	}
}
