using UnityEngine;

/// <summary>
/// The look and the numbers of one weapon type.
/// </summary>
public class WeponData
{
	public ImageData	imageData;
	public ImageData	fireImageData;		// Fire trail behind the shot; null for none.
	public float		fireImageOffset;	// Trail distance along the shot's heading.
	public float		lifeTime;			// Seconds; -1 lives until it hits or leaves the screen.
	public float		speed;				// Units per second; 0 does not move.
	public float		impact;				// Health a hit takes.

	public WeponData(ImageData _imageData, ImageData _fireImageData, float _fireImageOffset, float _lifeTime, float _speed, float _impact)
	{
		imageData = _imageData;
		fireImageData = _fireImageData;
		fireImageOffset = _fireImageOffset;
		lifeTime = _lifeTime;
		speed = _speed;
		impact = _impact;
	}
}
