/*
 * Draws a temporary health bar as a two-quad, vertex-coloured mesh: a green part whose width
 * follows the smoothed health, and a red remainder. UpdateHealth stores the target value and shows
 * the bar for 3 seconds. FixedUpdate counts that down, eases the displayed value, moves the shared
 * edge and fades the colours, then hides the object when the timer runs out.
 */
using UnityEngine;

public class HealthBar : MonoBehaviour
{
	GameObject	self;
	Transform	myTransform;

	Vector2		size = new Vector2(26, 3);
	Mesh		mesh;
	float		health;

	float	healthCur = 100;
	float	timer;

	// Use this for initialization
	void Start ()
	{

		self = gameObject;
		myTransform = self.transform;

		myTransform.localPosition = -Vector3.forward * 20;
		myTransform.LookAt(myTransform.parent);

		// size
		myTransform.localScale = new Vector3(size.x, myTransform.localScale.y, size.y);

		MeshFilter	filter = self.AddComponent<MeshFilter>();
		mesh = filter.mesh;
		mesh.Clear();

		// Vertices 0 to 3 form the green quad and 4 to 7 the red one. Vertices 2 to 5 make up the
		// shared edge, and they all start at x 0.5.
		mesh.vertices	= new Vector3[8] {	new Vector3(-0.5f, 0, 0.5f), new Vector3(-0.5f, 0, -0.5f),
											new Vector3(0.5f, 0, 0.5f), new Vector3(0.5f, 0, -0.5f),
											new Vector3(0.5f, 0, 0.5f), new Vector3(0.5f, 0, -0.5f),
											new Vector3(0.5f, 0, 0.5f), new Vector3(0.5f, 0, -0.5f)};
		mesh.triangles = new int[12] {	0, 2, 1, 1, 2, 3,
										4, 6, 5, 5, 6, 7};

		// colors
		var	clearColor = Color.clear;
		mesh.colors	= new Color[8] {clearColor, clearColor, clearColor, clearColor,
									clearColor, clearColor, clearColor, clearColor};

		mesh.RecalculateNormals();
		mesh.Optimize();

		MeshRenderer	renderer = self.AddComponent<MeshRenderer>();
		renderer.material.shader = Shader.Find("VertexColor");

		// Starts hidden with clear colours. Only UpdateHealth shows it, and that call needs self
		// from Start.
		self.active = false;
	}

	public void UpdateHealth(float _health)
	{
		health = _health;

		timer = 3;
		self.active = true;
	}

	void FixedUpdate()
	{
		timer -= Time.deltaTime;
		if (timer <= 0)
		{
			self.active = false;
		}
		else if (health == 0 && timer > 1)
		{
			// At zero health the timer is cut to its last second, so the bar just fades out;
			// FixedUpdate runs only while the object is active.
			timer = 1;
		}
		else
		{
			healthCur = Mathf.SmoothStep(healthCur, health, Time.deltaTime * 10);
			float	range = healthCur / 100;
			Vector3[]	vertices = mesh.vertices;
			for (int i = 2; i <= 5; i++)
				vertices[i].x = range - 0.5f;
			mesh.vertices = vertices;

			var	healthColorStart = Color.green;
			var	healthColorEnd = Color.red;
			// Alpha rises from 0 to 1 while the timer goes from 3 to 2.5, stays at 1 until the
			// timer reaches 1, then falls with the timer to 0.
			float a = timer <= 2.5f ? (timer >= 1 ? 1 : timer) : (3-timer) * 2;
			healthColorStart.a = a;
			healthColorEnd.a = a;
			mesh.colors = new Color[8] {healthColorStart, healthColorStart, healthColorStart, healthColorStart,
										healthColorEnd, healthColorEnd, healthColorEnd, healthColorEnd};
		}
	}
}
