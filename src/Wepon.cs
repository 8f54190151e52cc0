/*
 * Fires and runs the projectiles that planes shoot. The static Fire coroutine picks a spawn
 * pattern per weapon type and calls Create once per projectile, which copies the owner, team,
 * shared ID and table data onto a new object. Unity then runs Start, which builds the mesh, a
 * kinematic trigger collider and animations, and schedules the lifetime. Each frame, Update
 * animates UVs and moves the shot, while LateUpdate turns it toward any target set by
 * OnTargetEnter. OnTriggerEnter destroys shots on plane or weapon contact.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class Wepon : MonoBehaviour {
	static int WeponAnimFPS = 2;
	static int FireAnimFPS = 10;
	/// <summary>
	/// Source of fresh IDs for Fire calls that pass -1. All projectiles from one call share the ID,
	/// so they ignore each other in OnTriggerEnter.
	/// </summary>
	static int weponIDCounter = 100;
	
	GameObject self;
	Transform myTransform;                      // Cached transform reference.
	
	public Player owner;                        // Wepon's owner.
	public int playerTeamID;                    // Plane belongs to which team.
	
	public WeponType weponType;                 // Wepon type.
	public int weponID;
	public WeponData weponData;                 // Wepon parameter data.
	/// <summary>
	/// False for the first 0.5 s after Start, so a new shot cannot hit the plane that fired it.
	/// </summary>
	public bool bHitOwner;                      // If the current wepon could hit the owner.
	/// <summary>
	/// Number of NORMAL bullet hits a non-NORMAL weapon absorbs. With 2, the first hit leaves 1 and
	/// the shot survives, and the second destroys it.
	/// </summary>
	public int bulletSustainCnt = 2;
	
	// For visualization component.
	Mesh mesh;                                  // The wepon's mesh.
	Mesh fireMesh;                              // The wepon's fire trail mesh.
	AnimController animController;              // Animation controller.
	AnimController fireAnimController;          // Fire animation controller.
	
	Transform target;
	/// <summary>
	/// Heading at spawn, which CURVE_COMBO sways around.
	/// </summary>
	float initAngle;
	/// <summary>
	/// Phase angle in degrees for ARROUND orbit and CURVE_COMBO sway, seeded from Create.
	/// </summary>
	public float moveParam;
	
	
	/// <summary>
	/// Being an iterator, it does nothing until the caller starts it as a coroutine, which the
	/// SPOT_SHOOT delay requires.
	/// </summary>
	static public IEnumerator Fire (WeponType weponType, Player owner, int weponID) {
		// For example, with the counter at 100, -1 becomes ID 101.
		if (weponID == -1)
		{
			weponIDCounter++;
			weponID = weponIDCounter;
		}
		GameObject weponObject = null;
		
		switch (weponType) {
			case WeponType.NORMAL :
				// Two bullets, offset 15 units to each side along the owner's right axis.
				weponObject = Wepon.Create(weponType, owner, weponID, 0);
				weponObject.transform.position += owner.myTransform.right * 15;
				weponObject = Wepon.Create(weponType, owner, weponID, 0);
				weponObject.transform.position += owner.myTransform.right * -15;
				break;
			case WeponType.DUAL_NORMAL:
			case WeponType.WAVE:
			case WeponType.DUAL_WAVE:
			case WeponType.ELECTRIC:
			case WeponType.DUAL_ELECTRIC:
				weponObject = Wepon.Create(weponType, owner, weponID, 0);
				weponObject.transform.position += owner.myTransform.forward * 15;
				break;
			case WeponType.ARROUND :
				// Four orbiting shots start 90 degrees apart. They take (int)WeponType.ARROUND as
				// their shared ID and are parented to the plane, so Update's localPosition is
				// relative to it.
				weponObject = Wepon.Create(WeponType.ARROUND, owner, (int)weponType, 0);
				weponObject.transform.parent = owner.myTransform;
				weponObject = Wepon.Create(WeponType.ARROUND, owner, (int)weponType, 90);
				weponObject.transform.parent = owner.myTransform;
				weponObject = Wepon.Create(WeponType.ARROUND, owner, (int)weponType, 180);
				weponObject.transform.parent = owner.myTransform;
				weponObject = Wepon.Create(WeponType.ARROUND, owner, (int)weponType, 270);
				weponObject.transform.parent = owner.myTransform;
				break;
			case WeponType.CURVE :
				weponObject = Wepon.Create(WeponType.CURVE, owner, weponID, 0.5f);
				weponObject.transform.position += owner.myTransform.forward * 10;
				break;
			case WeponType.CURVE_DUAL :
				weponObject = Wepon.Create(WeponType.CURVE, owner, weponID, 0);
				weponObject.transform.position += owner.myTransform.right * 15;
				weponObject = Wepon.Create(WeponType.CURVE_DUAL, owner, weponID, 0);
				weponObject.transform.position += owner.myTransform.right * -15;
				break;
			case WeponType.CURVE_COMBO :
				weponObject = Wepon.Create(WeponType.CURVE_COMBO, owner, weponID, 90);
				weponObject.transform.position += owner.myTransform.forward * 10;
				break;
			case WeponType.CURVE_COMBO_DUAL :
				weponObject = Wepon.Create(WeponType.CURVE_COMBO, owner, weponID, 90);
				weponObject.transform.position += owner.myTransform.forward * 10;
				weponObject = Wepon.Create(WeponType.CURVE_COMBO_DUAL, owner, weponID, 270);
				weponObject.transform.position += owner.myTransform.forward * 10;
				break;
			case WeponType.SPOT_SHOOT :
				weponObject = Wepon.Create(WeponType.SPOT_SHOOT, owner, weponID, 0);
				weponObject.transform.position += owner.myTransform.forward * 10;
				// The second pair spawns 0.3 s later, at the owner's position at that moment,
				// because Create reads the owner's transform when it runs.
				yield return new WaitForSeconds(0.3f);
				weponObject = Wepon.Create(WeponType.SPOT_SHOOT, owner, weponID, 0);
				weponObject.transform.position += owner.myTransform.right * 15;
				weponObject = Wepon.Create(WeponType.SPOT_SHOOT, owner, weponID, 0);
				weponObject.transform.position += owner.myTransform.right * -15;
				break;
			case WeponType.NORMAL_FIRE:
				weponObject = Wepon.Create(weponType, owner, weponID, 0);
				weponObject.transform.position += owner.myTransform.forward * 15;
				
				SearchTarget.Create(weponObject, new Vector3(80, 10, 150), new Vector3(0, 0, 75), weponObject.transform);
				break;
		}

		// NORMAL plays the bullet sound, ARROUND plays nothing, and every other type plays the
		// missile sound.
		if (weponType == WeponType.NORMAL)
			GameController.Play(Sound.BULLET);
		else if (weponType != WeponType.ARROUND)
			GameController.Play(Sound.MISSILE);
		
		yield break;
	}


// Create an object and attach the wepon script to the object.
	static GameObject Create (WeponType weponType, Player owner, int weponID, float moveParam)
	{
		// Spawns at the owner's position and rotation. Callers apply their offsets afterward.
		GameObject gameObject = new GameObject("Wepon : " + weponType);
		Wepon wepon = (Wepon)gameObject.AddComponent(typeof(Wepon));
		
		wepon.weponType = weponType;
		wepon.weponID = weponID;
		// The table is indexed by the enum's integer value, so its order must match WeponType.
		wepon.weponData = Globals.weponData[(int)weponType];
		
		wepon.owner = owner;
		wepon.playerTeamID = owner.playerTeamID;
		wepon.moveParam = moveParam;
		
		gameObject.transform.position = owner.myTransform.position;
		gameObject.transform.rotation = owner.myTransform.rotation;
		
		return gameObject;
	}
	
	
	public virtual IEnumerator Start()
	{
		// The tag lets other weapons' OnTriggerEnter recognise this object.
		tag = "Wepon";
		self = gameObject;
		
		myTransform = self.transform;
		initAngle = myTransform.eulerAngles.y;
		
	// Add planeMesh to the gameObject.
		mesh = Globals.HelperAddPlaneMesh(self, weponData.imageData.width, weponData.imageData.height, true, "Transparent/Diffuse", Color.white, Globals.texElements);
		
	// Add a rigidbody.
		Rigidbody rigidBody = (Rigidbody)self.AddComponent(typeof(Rigidbody));
		rigidBody.useGravity = false;
		// A kinematic rigidbody lets trigger events fire while the shot is moved by setting its
		// transform.
		rigidBody.isKinematic = true;
		
	// Set the box collider to be a trigger.
		BoxCollider boxCollider = (BoxCollider)self.AddComponent(typeof(BoxCollider));
		boxCollider.isTrigger = true;
		Vector3 colliderSize = boxCollider.size;
		// Keeps the collider's x and z extents and fixes its height at 10.
		colliderSize.y = 10;
		boxCollider.size = colliderSize;
		
	// Create the animClip.
		if (weponData.imageData != null)
			if (weponData.imageData.nFrames > 1)
			{
				animController = new AnimController();
				animController.SetClip(new AnimClip(0, weponData.imageData.nFrames - 1, WeponAnimFPS, -1));
			}
			else
				mesh.uv = Globals.HelperGetPlaneUV(weponData.imageData.x, weponData.imageData.y, weponData.imageData.width, weponData.imageData.height, Globals.texElements.width, Globals.texElements.height);
		
		if (weponData.fireImageData != null)
		{
			GameObject fireObject = new GameObject("Fire Trail");
			fireMesh = Globals.HelperAddPlaneMesh(fireObject, weponData.fireImageData.width, weponData.fireImageData.height, true, "Transparent/Diffuse", Color.white, Globals.texElements);
			fireObject.transform.rotation = myTransform.rotation;
			// The trail sits fireImageOffset units along the shot's forward axis and is parented,
			// so it follows the shot.
			fireObject.transform.position = myTransform.position + fireObject.transform.forward * weponData.fireImageOffset;
			fireObject.transform.parent = myTransform;
			
			if (weponData.fireImageData.nFrames > 1)
			{
				fireAnimController = new AnimController();
				fireAnimController.SetClip(new AnimClip(0, weponData.fireImageData.nFrames - 1, FireAnimFPS, -1));
			}
		}
		
	// If the lifeTime is smaller than 0, then the wepon can always exisit.
		if (weponData.lifeTime >= 0)
			Destroy(gameObject, weponData.lifeTime);

		bHitOwner = false;
		// This is the 0.5 s window in which the owner cannot be hit.
		yield return new WaitForSeconds(0.5f);
		bHitOwner = true;
	}

	
	public virtual void Update()
	{
	// Update the animation.
		if (animController != null)
		{
		// Using the limited frames to update the wepon's animation.
			animController.Update(Time.deltaTime);	
			
		// Update the plane mesh's UVs.
			mesh.uv = Globals.HelperGetPlaneUV(weponData.imageData.x + weponData.imageData.width * animController.GetFrame(), weponData.imageData.y, weponData.imageData.width, weponData.imageData.height, Globals.texElements.width, Globals.texElements.height);
		}
		
		if (fireAnimController != null)
		{
			fireAnimController.Update(Time.deltaTime);
			fireMesh.uv = Globals.HelperGetPlaneUV(weponData.fireImageData.x + weponData.fireImageData.width * fireAnimController.GetFrame(), weponData.fireImageData.y, weponData.fireImageData.width, weponData.fireImageData.height, Globals.texElements.width, Globals.texElements.height);
		}

		switch (weponType)
		{
			case WeponType.ARROUND:
				// The shot orbits at 200 degrees per second on radius 27. At 0 degrees it sits at
				// (-27, 0, 0), and at 90 at (0, 0, 27).
				moveParam += 200 * Time.deltaTime;
				myTransform.localEulerAngles = new Vector3(0, moveParam, 0);
				myTransform.localPosition = new Vector3(-Mathf.Cos(moveParam*Mathf.Deg2Rad)*27f, 0, Mathf.Sin(moveParam*Mathf.Deg2Rad)*27f);
				break;
			
			case WeponType.CURVE_COMBO:
			case WeponType.CURVE_COMBO_DUAL:
				// The heading swings ±45 degrees around initAngle, with 300 degrees of phase per
				// second, which gives a 1.2 s period. Seeds of 90 and 270 start at +45 and -45, so
				// a dual pair mirrors.
				moveParam += 300 * Time.deltaTime;
				myTransform.eulerAngles = new Vector3(0, initAngle + Mathf.Sin(moveParam*Mathf.Deg2Rad)*45, 0);
				break;
		}

	// If the weapon could move.
		if (weponData.speed != 0)
		{
			// Speed is multiplied by 1.25 when Globals.iPad is set.
			myTransform.position += myTransform.forward * (Time.deltaTime * weponData.speed * (Globals.iPad ? 1.25f : 1));
			
		// If the bullet is beyond the camera's view, then the bullet is destroyed.
			bool OnCamera = Globals.ValidateBounds(myTransform);
			// Only NORMAL bullets are removed off screen. Other types rely on lifetime or hits.
			if (weponType == WeponType.NORMAL && !OnCamera)
			{
				Destroy(gameObject);
			}
		}
	}
	
	
	public virtual void LateUpdate()
	{
		if (target)
		{
			Quaternion targetRotation = Quaternion.LookRotation(target.position - myTransform.position);
			// Turns a fraction deltaTime × 5 of the remaining angle each frame, about 8% at 60
			// fps.
			myTransform.rotation = Quaternion.Slerp (myTransform.rotation, targetRotation, Time.deltaTime * 5);
		}
	}


	public virtual void OnTargetEnter (GameObject obj)
	{
		switch (obj.tag)
		{
			case "Player" :
				// Locks onto other planes, or onto the owner once the spawn window has passed.
				if (bHitOwner || owner != (Player)obj.GetComponent(typeof(Player)))
					target = obj.transform;
				break;
		}
	}
	
	public virtual void OnTriggerEnter (Collider other)
	{
		switch (other.tag)
		{
			case "Player" :
				// The owner is ignored only during its first 0.5 s.
				if (bHitOwner || owner != (Player)other.GetComponent(typeof(Player)))
				{
				// Destroy the wepon if it collides with an object having object as the tag.
					if (weponType != WeponType.NORMAL)
						GameController.Play(Sound.PLANE_MISSILE_COLLISION);
					Destroy(gameObject);
				}
				break;
			case "Wepon" :
				Wepon wepon = (Wepon)other.GetComponent(typeof(Wepon));
				// Shots from the same Fire call never collide. Shots from the same owner collide
				// only after both have passed their spawn window.
				if (weponID != wepon.weponID && (owner != wepon.owner || bHitOwner && wepon.bHitOwner))
				{
					// A non-NORMAL shot hit by a NORMAL bullet loses one point of its counter and
					// plays no sound. Every other pairing plays the collision sound and destroys
					// this shot. Each object handles its own trigger, so the other side decides
					// its own fate.
					if (weponType != WeponType.NORMAL && wepon.weponType == WeponType.NORMAL)
					{
						bulletSustainCnt--;
						if (bulletSustainCnt != 0)
							return;
					}
					else
						GameController.Play(Sound.MISSILE_COLLISION);
					
					Destroy(gameObject);
				}
				break;
		}
	}
}
