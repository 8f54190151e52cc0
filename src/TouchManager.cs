using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Made on first use in each scene; sends each frame's touches to every listener as TouchBegan,
/// TouchMoved (moved or held still) or TouchEnded (ended or cancelled), with the Touch.
/// </summary>
public class TouchManager : MonoBehaviour
{
	static TouchManager	instance;

	List<GameObject>	listners = new List<GameObject>();

	public static void AddTouchListner(GameObject listner)
	{
		if (!instance)
			instance = (TouchManager)new GameObject("Touch Manager").AddComponent(typeof(TouchManager));
		instance.listners.Add(listner);
	}

	public static void RemoveTouchListner(GameObject listner)
	{
		if (instance)
			instance.listners.Remove(listner);
	}

	void Update()
	{
		foreach (Touch touch in Input.touches)
		{
			string	message = "TouchMoved";
			if (touch.phase == TouchPhase.Began)
				message = "TouchBegan";
			else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				message = "TouchEnded";

			foreach (GameObject listner in listners.ToArray())
				listner.SendMessage(message, touch);
		}
	}
}
