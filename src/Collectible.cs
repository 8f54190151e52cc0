/*
 * Spawns and runs power-up pickups. Generate picks a type and image and creates an object carrying
 * this component. Start then places that object at a random spot, builds its plane mesh and
 * kinematic trigger collider, and sets up frame animation when the image has several frames. When
 * a Player-tagged collider touches the pickup, or after 10 seconds, it calls Generate for a
 * replacement and destroys itself, so each removal brings in one new pickup.
 */
using UnityEngine;
using System.Collections;

public enum CollectibleType
{
	FirstAid,
	Invincible,
	SpeedUp,
	SpeedDown,
	Shield,
	MachineGun,
	Jammer,
	Bomb,
	Wepon,
}

public class Collectible : MonoBehaviour
{
	GameObject	self;
	Transform	myTransform;
	
	public CollectibleType	collectibleType;
	public WeponType		weponType;

	Mesh	mesh;

	AnimController	animController;
	ImageData		imageData;

	static public GameObject Generate()
	{
		CollectibleType	type;

		// Random.Range with ints excludes the maximum. The coin flip picks Wepon half the time;
		// otherwise 0 to 7 covers FirstAid through Bomb.
		if (Random.Range(0, 2) != 0)
			type = (CollectibleType)Random.Range(0, 8);
		else
			type = CollectibleType.Wepon;

		GameObject	go = new GameObject("Collectible : " + type);
		var	collectible = (Collectible)go.AddComponent(typeof(Collectible));
		collectible.collectibleType = type;

		// assign imageData, if weapon then select randomly
		switch (type)
		{
			case CollectibleType.FirstAid:		collectible.imageData = Globals.imageData[15];	break;
			case CollectibleType.Invincible:	collectible.imageData = Globals.imageData[16];	break;
			case CollectibleType.SpeedUp:		collectible.imageData = Globals.imageData[17];	break;
			case CollectibleType.SpeedDown:		collectible.imageData = Globals.imageData[18];	break;
			case CollectibleType.Shield:		collectible.imageData = Globals.imageData[19];	break;
			case CollectibleType.MachineGun:	collectible.imageData = Globals.imageData[20];	break;
			case CollectibleType.Jammer:		collectible.imageData = Globals.imageData[21];	break;
			case CollectibleType.Bomb:			collectible.imageData = Globals.imageData[22];	break;
			case CollectibleType.Wepon:
				// Weapon types 2 to 12 are drawn, and the image comes from that type's weponData
				// entry.
				collectible.weponType = (WeponType)Random.Range(2, 13);
				collectible.imageData = Globals.weponData[(int)collectible.weponType].imageData;
				go.name += " : " + collectible.weponType;
			break;
		}

		return go;
	}
	
	// Use this for initialization
	IEnumerator Start ()
	{
		tag = "Collectible";
		self = gameObject;
		myTransform = self.transform;
	
		// random position
		int	rangeX = (Globals.screenWidth - 100) >> 1;
		int	rangeY = (Globals.screenHeight - 100) >> 1;
		
		myTransform.position = new Vector3(Random.Range(-rangeX, rangeX), 0, Random.Range(-rangeY, rangeY));

		// Generate set imageData right after AddComponent, before this Start runs.
		mesh = Globals.HelperAddPlaneMesh(self, imageData.width, imageData.height, true, "Transparent/Diffuse", Color.white, Globals.texElements);

		Rigidbody	rigidBody = (Rigidbody)self.AddComponent(typeof(Rigidbody));
		rigidBody.useGravity = false;
		rigidBody.isKinematic = true;

		BoxCollider	boxCollider = (BoxCollider)self.AddComponent(typeof(BoxCollider));
		boxCollider.isTrigger = true;
		// Keeps the x and z size Unity gave the collider on AddComponent and sets its y size to
		// 10, giving the trigger some thickness.
		boxCollider.size = new Vector3(boxCollider.size.x, 10, boxCollider.size.z);

		// set animation
		if (imageData != null)
			if (imageData.nFrames > 1)
			{
				animController = new AnimController();
				animController.SetClip(new AnimClip(0, imageData.nFrames - 1, 5, -1));
			}
			else
				mesh.uv = Globals.HelperGetPlaneUV(imageData.x, imageData.y, imageData.width, imageData.height, Globals.texElements.width, Globals.texElements.height);

		// delete after 10 seconds and generate new self
		yield return new WaitForSeconds(10);
		GameController.Play(Sound.POWERUP_SPAWN);
		Generate();
		Destroy(self);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (animController != null)
		{
			animController.Update(Time.deltaTime);
			// Frames sit side by side in texElements, so frame 2 of a 32-wide image starts at
			// imageData.x + 64.
			mesh.uv = Globals.HelperGetPlaneUV(imageData.x + imageData.width * animController.GetFrame(), imageData.y, imageData.width, imageData.height, Globals.texElements.width, Globals.texElements.height);
		}

		// Off iPad, the x and z scale pulse between 0.7 and 1.0 while the object spins at 50
		// degrees per second.
		if (!Globals.iPad)
			myTransform.localScale = new Vector3(Mathf.PingPong(Time.time * 0.2f, 0.3f) + 0.7f, 1, Mathf.PingPong(Time.time * 0.2f, 0.3f) + 0.7f);

		myTransform.Rotate(0, Time.deltaTime * 50, 0);
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			GameController.Play(Sound.POWERUP_COLLECT);
			Generate();
			Destroy(gameObject);
		}
	}
}
