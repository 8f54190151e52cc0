/*
 * Drives one plane. Create builds the GameObject, and Setup places the plane and lays out its
 * on-screen joystick for the given JoystickType. Start, a coroutine, then loads the texture and
 * builds the mesh, the kinematic trigger collider and the health bar. Touch callbacks, or the
 * mouse in the editor, go to JoystickPressed, JoystickMoved and JoystickReleased; these turn drag
 * along one screen axis into a clamped joystickValue, and a tap without drag fires. Each frame,
 * Update steers from joystickValue through a PlaneState machine, counts down power-up timers,
 * moves the plane forward and picks the sprite frame. Trigger contacts apply damage and pick-ups;
 * for AI planes they also lock onto targets reported by a SearchTarget child.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class Player : MonoBehaviour
{
	/// <summary>
	/// Shared by all players and loaded only once, by the first human plane that builds a visible
	/// joystick.
	/// </summary>
	static Texture texJoystickArrow;
	/// <summary>
	/// Side in pixels of one square frame in the plane sprite sheet; it is also the mesh size, and
	/// framesPerRow divides the texture width by it.
	/// </summary>
	static int PlaneSize = 30;
	static float fireDelay = 0.5f;
	/// <summary>
	/// These are static, so the touch width and height set in Setup apply to every Player.
	/// JoystickMoveMax limits joystickValue to -25..25.
	/// </summary>
	static int JoystickTouchW = 240, JoystickTouchH = 80, JoystickMoveMax = 25;
	GameObject self;
	public Transform myTransform;
	Mesh mesh;
	Texture texture;
	HealthBar healthBar;
	public int playerTeamID, playerID;
	/// <summary>
	/// Changed only through SetState, which also swaps the animation clip.
	/// </summary>
	PlaneState state;
	int health = 100;
	AnimController animController;
	int framesPerRow;
	float speed;
	/// <summary>
	/// Special weapons from pick-ups, fired first-in-first-out ahead of normal bullets and without
	/// using bulletCnt.
	/// </summary>
	Queue<WeponType> weponStack;
	int bulletCnt;
	float lastFireTime;
	GameObject joystickGameObj, joystickArrowGameObj;
	JoystickType joystickType;
	Rect joystickTouchRect;
	/// <summary>
	/// Screen pixels with y measured down from the top, matching the flipped touch y in
	/// JoystickPressed. joystickCenter is where the current touch began.
	/// </summary>
	Vector2 joystickCenterDefault, joystickCenter;
	/// <summary>
	/// joystickFingerID is -1 when no finger owns the joystick; 10 stands for the mouse in the
	/// editor.
	/// </summary>
	int joystickValue, joystickFingerID;
	/// <summary>
	/// Set once a drag passes 5 pixels; a release while it is still false counts as a tap.
	/// </summary>
	bool bJoystickMoved;
	float joystickTouchTime;
	/// <summary>
	/// The enemy locked by OnTargetEnter. It is cleared by any damage or by contact with another
	/// plane.
	/// </summary>
	Transform autoPilotTarget;
    WarMode warMode;
    /// <summary>
    /// Timers in seconds, which Update decrements while they are positive.
    /// </summary>
    float speedBoost, speedBoostTime, invincibleTime, jammerTime;
	GameObject shield, invincibleFx;
	
	/// <summary>
	/// Setup runs here, before Unity calls Start, which relies on the joystick objects and
	/// joystickType that Setup sets.
	/// </summary>
	public static Player Create(int playerTeamID, int playerID, JoystickType joystickType)
	{
		GameObject gameObj = new GameObject("Player : " + playerTeamID + " - " + playerID);
		Player comp = (Player)gameObj.AddComponent(typeof(Player));
		comp.Setup(playerTeamID, playerID, joystickType);
		return comp;
	}
    
	public virtual void Setup(int _playerTeamID, int _playerID, JoystickType _joystickType)
	{
        tag = "Player";
        warMode = Globals.warMode;
        // In Conquest the touch area is the whole screen.
        if (Globals.warMode == WarMode.Conquest)
        {
            JoystickTouchW = Globals.screenWidth;
            JoystickTouchH = Globals.screenHeight;
        }
        else
        {
            JoystickTouchW = 240;
            JoystickTouchH = 80;
        }
		playerTeamID = _playerTeamID;
		playerID = _playerID;
		joystickType = _joystickType;
		lastFireTime = Time.time;
		// AI planes get no joystick objects; later code checks joystickGameObj before using it.
		if (joystickType != JoystickType.AI) {
			joystickGameObj = new GameObject("Joystick : " + joystickType);
			joystickArrowGameObj = new GameObject("Arrow");
		}
		// Each human slot starts 60 units in from one screen edge, turned to face inward, with its
		// joystick strip centred on that edge: Left at the top, Right at the bottom, Middle on the
		// left, Team on the right.
		switch (joystickType) {
		case JoystickType.Left :
			transform.position = new Vector3(0, 0, Globals.halfScreenHeight-60);
			transform.eulerAngles = new Vector3(0, 180, 0);
			if (Globals.warMode == WarMode.Conquest) {
				joystickCenterDefault = new Vector2(Globals.halfScreenWidth, Globals.halfScreenHeight-20);
				joystickTouchRect = new Rect(0, 0, JoystickTouchW, JoystickTouchH);
			} else {
                // With JoystickTouchH 80, the knob sits at y = 40 - 20 = 20 pixels from the top,
                // inside a 240-wide strip centred horizontally.
                joystickCenterDefault = new Vector2(Globals.halfScreenWidth, (JoystickTouchH >> 1)-20);
                joystickTouchRect = new Rect(Globals.halfScreenWidth - (JoystickTouchW >> 1), 0, JoystickTouchW, JoystickTouchH);
			}
			break;
		case JoystickType.Right :
			transform.position = new Vector3(0, 0, -(Globals.halfScreenHeight-60));
			if (Globals.warMode == WarMode.Conquest) {
				joystickCenterDefault = new Vector2(Globals.halfScreenWidth, Globals.halfScreenHeight+20);
				joystickTouchRect = new Rect(0, 0, JoystickTouchW, JoystickTouchH);
			} else {
                joystickCenterDefault = new Vector2(Globals.halfScreenWidth, Globals.screenHeight-(JoystickTouchH >> 1)+20);
                joystickTouchRect = new Rect(Globals.halfScreenWidth - (JoystickTouchW >> 1), Globals.screenHeight-JoystickTouchH, JoystickTouchW, JoystickTouchH);
			}
			break;
		case JoystickType.Middle :
			transform.position = new Vector3(-(Globals.halfScreenWidth-60), 0, 0);
			transform.eulerAngles = new Vector3(0, 90, 0);
			if (Globals.warMode == WarMode.Conquest) {
				joystickCenterDefault = new Vector2(Globals.halfScreenWidth-20, Globals.halfScreenHeight);
				joystickTouchRect = new Rect(0, 0, JoystickTouchW, JoystickTouchH);
			} else {
                joystickCenterDefault = new Vector2((JoystickTouchH >> 1)-20, Globals.halfScreenHeight);
                // Middle and Team swap width and height, so the strip runs vertically.
                joystickTouchRect = new Rect(0, Globals.halfScreenHeight - (JoystickTouchW >> 1), JoystickTouchH, JoystickTouchW);
			}
			joystickArrowGameObj.transform.localEulerAngles = new Vector3(0, 90, 0);
			break;
		case JoystickType.Team :
			transform.position = new Vector3(Globals.halfScreenWidth-60, 0, 0);
			transform.eulerAngles = new Vector3(0, -90, 0);
			if (Globals.warMode == WarMode.Conquest) {
				joystickCenterDefault = new Vector2(Globals.halfScreenWidth+20, Globals.halfScreenHeight);
				joystickTouchRect = new Rect(0, 0, JoystickTouchW, JoystickTouchH);				
			} else {
                joystickCenterDefault = new Vector2(Globals.screenWidth-(JoystickTouchH >> 1)+20, Globals.halfScreenHeight);
                joystickTouchRect = new Rect(Globals.screenWidth-JoystickTouchH, Globals.halfScreenHeight - (JoystickTouchW >> 1), JoystickTouchH, JoystickTouchW);
			}
			joystickArrowGameObj.transform.localEulerAngles = new Vector3(0, 90, 0);
			break;
		case JoystickType.AI :
			// AI planes spawn anywhere in the play area with a random heading.
			transform.position = new Vector3(Random.Range(-Globals.halfScreenWidth, Globals.halfScreenWidth), 0, Random.Range(-Globals.halfScreenHeight, Globals.halfScreenHeight));
			transform.eulerAngles = new Vector3(0, Random.value * 360, 0);
			break;
		}
		if (joystickArrowGameObj)
			joystickArrowGameObj.transform.position = new Vector3(joystickCenterDefault.x-Globals.halfScreenWidth, 80, Globals.halfScreenHeight-joystickCenterDefault.y);
		ResetJoystick();
	}
	
	public virtual void OnEnable()
	{
		TouchManager.AddTouchListner(gameObject);
	}
	
	public virtual void OnDisable()
	{
		TouchManager.RemoveTouchListner(gameObject);
	}
	
	/// <summary>
	/// Touches are ignored while paused and for AI planes.
	/// </summary>
	public virtual void TouchBegan(Touch touch)
	{
		if (Time.timeScale != 0 && joystickGameObj)
			JoystickPressed(touch.position, touch.fingerId);
	}
	
	public virtual void TouchMoved(Touch touch)
	{
		if (Time.timeScale != 0 && joystickGameObj)
			JoystickMoved(touch.position, touch.fingerId);
	}
	
	public virtual void TouchEnded(Touch touch)
	{
		if (Time.timeScale != 0 && joystickGameObj)
			JoystickReleased(touch.position, touch.fingerId);
	}
	
	/// <summary>
	/// Frees finger ownership and returns the knob to the slot's default centre.
	/// </summary>
	public virtual void ResetJoystick()
	{
		joystickValue = 0;
		joystickFingerID = -1;
		joystickCenter = joystickCenterDefault;
		bJoystickMoved = false;
		if (joystickGameObj)
			joystickGameObj.transform.position = new Vector3(joystickCenter.x-Globals.halfScreenWidth, 90, Globals.halfScreenHeight-joystickCenter.y);
	}
	
	public virtual void JoystickPressed(Vector2 pos, int fingerId)
	{
        // Touch y counts up from the bottom; flipping it matches joystickTouchRect and
        // joystickCenter.
        pos.y = Screen.height - pos.y;
        // Only the first finger landing in the strip is captured, and the knob recentres under it;
        // other fingers are ignored until that finger is released.
        if (joystickFingerID == -1 && joystickTouchRect.Contains(pos)) {
			joystickFingerID = fingerId;
			joystickTouchTime = Time.time;
			bJoystickMoved = false;
			joystickCenter = pos;
			joystickGameObj.transform.position = new Vector3(joystickCenter.x-Globals.halfScreenWidth, 90, Globals.halfScreenHeight-joystickCenter.y);
		}
	}
	
	public virtual void JoystickMoved(Vector2 pos, int fingerId)
	{
		if (fingerId == joystickFingerID) {
			float diffValue = 0;
			// Left and Right read x drag, while Middle and Team read the flipped y drag; the sign
			// is reversed between opposite seats.
			switch (joystickType) {
			case JoystickType.Left : diffValue = joystickCenter.x - pos.x; break;
			case JoystickType.Right : diffValue = pos.x - joystickCenter.x; break;			
			case JoystickType.Middle : diffValue = Screen.height - pos.y - joystickCenter.y; break;
			case JoystickType.Team : diffValue = joystickCenter.y - (Screen.height - pos.y); break;
			}

			// Dead zone: until a drag first exceeds 5 pixels the reading is zeroed, so a 3 pixel
			// wobble still counts as a tap. After that, small drags count.
			if (!bJoystickMoved) {
				if (Mathf.Abs(diffValue) > 5) {
					bJoystickMoved = true;
				} else {
					diffValue = 0;
				}
			}
			
			// Clamped and truncated toward zero: a drag of 40 gives 25, and -7.6 gives -7.
			if (diffValue < -JoystickMoveMax) 
				joystickValue = -JoystickMoveMax;
			else if (diffValue > JoystickMoveMax) 
				joystickValue = JoystickMoveMax;
			else
				joystickValue = (int)diffValue;

			// The knob moves along the same axis so it follows the finger, up to 25 pixels from
			// the centre.
			switch (joystickType) {
			case JoystickType.Left : joystickGameObj.transform.position = new Vector3(joystickCenter.x-Globals.halfScreenWidth-joystickValue, 90, Globals.halfScreenHeight-joystickCenter.y); break;
			case JoystickType.Right : joystickGameObj.transform.position = new Vector3(joystickCenter.x-Globals.halfScreenWidth+joystickValue, 90, Globals.halfScreenHeight-joystickCenter.y); break;			
			case JoystickType.Middle : joystickGameObj.transform.position = new Vector3(joystickCenter.x-Globals.halfScreenWidth, 90, Globals.halfScreenHeight-joystickCenter.y-joystickValue); break;
			case JoystickType.Team : joystickGameObj.transform.position = new Vector3(joystickCenter.x-Globals.halfScreenWidth, 90, Globals.halfScreenHeight-joystickCenter.y+joystickValue); break;
			}
		}
	}
	
	public virtual void JoystickReleased(Vector2 pos, int fingerId)
	{
		// A release that never passed the dead zone fires; every release of the owning finger
		// resets the joystick.
		if (fingerId == joystickFingerID) {
			if (!bJoystickMoved)
				Fire();
			ResetJoystick();
		}
	}
	
    /// <summary>
    /// Builds the visuals and physics, then after 5 seconds removes the direction arrow hint.
    /// </summary>
    public virtual IEnumerator Start()
	{
		self = gameObject;
		myTransform = self.transform;
		
		state = PlaneState.Normal;
        weponStack = new Queue<WeponType>();
		speed = Globals.iPad ? 150 : 100;
		bulletCnt = Globals.iPad ? 50 : 25;
		// Team and player IDs below 4 pick their own texture by joining the two IDs, so team 1
		// player 2 loads "Textures/Plane12". All other IDs share the enemy texture.
		if (playerTeamID < 4 && playerID < 4)
			texture = (Texture)Resources.Load("Textures/Plane" + playerTeamID + playerID);
		else
			texture = (Texture)Resources.Load("Textures/PlaneEnemy");
		// A 240-pixel-wide sheet gives 240 / 30 = 8 frames per row.
		framesPerRow = texture.width / PlaneSize;

		animController = new AnimController();
		animController.SetClip(Globals.planeAnim[0]);
		
		mesh = Globals.HelperAddPlaneMesh(self, PlaneSize, PlaneSize, true, "Transparent/Diffuse", Color.white, texture);
		
		// The kinematic rigidbody without gravity lets the trigger collider report OnTriggerEnter
		// while the transform moves the plane directly.
		Rigidbody rigidBody = (Rigidbody)self.AddComponent(typeof(Rigidbody));
		rigidBody.useGravity = false;
		rigidBody.isKinematic = true;
		
		BoxCollider boxCollider = (BoxCollider)self.AddComponent(typeof(BoxCollider));
		boxCollider.isTrigger = true;
		var colliderSize = boxCollider.size;
		// Only the height is overridden, to 10.
		colliderSize.y = 10;
		boxCollider.size = colliderSize;
		
		GameObject gameObjHealthBar = new GameObject("HealthBar");
		healthBar = (HealthBar)gameObjHealthBar.AddComponent(typeof(HealthBar));
		gameObjHealthBar.transform.parent = myTransform;

		// AI planes get a search box 80 wide and 200 deep, placed 100 units ahead. Human planes
		// outside Conquest get a visible knob and arrow. Humans in Conquest get no visible
		// joystick.
		if (joystickType == JoystickType.AI) {
			SearchTarget.Create(self, new Vector3(80, 10, 200), new Vector3(0, 0, 100), myTransform);
		} else if (warMode != WarMode.Conquest) {
			Mesh joystickMesh = Globals.HelperAddPlaneMesh(joystickGameObj, 32, 32, true, "Transparent/Diffuse", new Color(1f, 1f, 1f, 0.8f), texture);
			// The knob shows the 32x32 region at offset (width-32, height-32) of the plane's own
			// texture.
			joystickMesh.uv = Globals.HelperGetPlaneUV(texture.width-32, texture.height-32, 32, 32, texture.width, texture.height);
			if (texJoystickArrow == null)
				texJoystickArrow = (Texture)Resources.Load("Textures/JoystickArrow");
			Mesh joystickArrowMesh = Globals.HelperAddPlaneMesh(joystickArrowGameObj, texJoystickArrow.width, texJoystickArrow.height, true, "Transparent/Diffuse", new Color(1f, 1f, 1f, 0.8f), texJoystickArrow);
			joystickArrowMesh.uv = Globals.HelperGetPlaneUV(0, 0, texJoystickArrow.width, texJoystickArrow.height, texJoystickArrow.width, texJoystickArrow.height);
		}
		
		yield return new WaitForSeconds(5);
		Destroy(joystickArrowGameObj);
	}
	
	/// <summary>
	/// Ignored while dying or within 0.5 s of the last shot. A queued special weapon is used first;
	/// otherwise a normal bullet is fired if any are left.
	/// </summary>
	public virtual void Fire()
	{
		if (state != PlaneState.Die && state != PlaneState.DieLoop && Time.time > lastFireTime + fireDelay) {
			WeponType type = WeponType.NORMAL;
			if (weponStack.Count != 0) {
				type = weponStack.Dequeue();
			} else if (bulletCnt <= 0) {
				return;
			} else {
				bulletCnt--;
			}
			lastFireTime = Time.time;
			StartCoroutine(Wepon.Fire(type, this, -1));
		}
	}
	
	public virtual void Update()
	{
		if (Time.timeScale != 0 && joystickGameObj) {
			if (Application.isEditor) {
				if (Input.GetMouseButtonDown(0))
					JoystickPressed(Input.mousePosition, 10);
				else if (Input.GetMouseButtonUp(0))
					JoystickReleased(Input.mousePosition, 10);
				else if (joystickFingerID == 10)
					JoystickMoved(Input.mousePosition, 10); 
			}
		} else {
			if (joystickFingerID != -1)
				ResetJoystick();
		}

		// Autofire needs a locked target and more than 5 seconds of level time. The chance per
		// frame grows with time: 20% at 20 s, and every frame from 100 s on, still subject to the
		// delay in Fire.
		if (autoPilotTarget && Time.timeSinceLevelLoad > 5 && Random.value < Time.timeSinceLevelLoad/100) {
			Fire();
			lastFireTime = Time.time;
		}
		
		if (jammerTime > 0)
			jammerTime -= Time.deltaTime;
		if (invincibleTime > 0) {
			// The invincibility effect switches colour each time the rounded remaining time
			// changes parity.
			invincibleFx.GetComponent<Renderer>().material.color = (Mathf.RoundToInt(invincibleTime) % 2 == 0) ? new Color(1, 0, 0.31f): new Color(0, 0.39f, 1);
			invincibleTime -= Time.deltaTime;
		} else {
			if (invincibleFx) {
				Destroy(invincibleFx);
				invincibleFx = null;
			}
		}
		
		if (speedBoostTime > 0)
			speedBoostTime -= Time.deltaTime;

		Quaternion q;
		Vector3 euler;
		int frame;
		int x, y;
		
		animController.Update(Time.deltaTime);
		// Normal enters a wing state on any deflection unless jammed. The wing states turn the
		// plane, switch sides, or unwind to WingLoop when centred. WingLoop returns to Normal when
		// its clip ends. Die plays the hit clip, then picks Normal or DieLoop by health. DieLoop
		// reports the death and destroys the plane.
		switch (state) {
		case PlaneState.Normal :
			if (joystickValue != 0 && jammerTime <= 0)
				SetState(joystickValue < 0 ? PlaneState.WingLeft : PlaneState.WingRight);
			break;
		case PlaneState.WingLeft :
		case PlaneState.WingRight :
			// The target is the current yaw plus joystickValue * 3.6 degrees, which is 90 degrees
			// ahead at full deflection of 25. Slerp at 1.5 * deltaTime makes the turn rate follow
			// the deflection.
			euler = myTransform.rotation.eulerAngles + new Vector3(0, joystickValue * (90f / JoystickMoveMax), 0);
			myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Quaternion.Euler(euler), Time.deltaTime * 1.5f);
			if (state == PlaneState.WingLeft && joystickValue > 0)
				SetState(PlaneState.WingRight);
			else if (state == PlaneState.WingRight && joystickValue < 0)
				SetState(PlaneState.WingLeft);
			else if (joystickValue == 0)
				SetState(PlaneState.WingLoop);
			break;
		case PlaneState.WingLoop :
			if (animController.IsFinished())
				SetState(PlaneState.Normal);
			break;
		case PlaneState.Die :
			euler = myTransform.rotation.eulerAngles + new Vector3(0, joystickValue * (90f / JoystickMoveMax), 0);
			myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Quaternion.Euler(euler), Time.deltaTime * 1.5f);
			
			if (animController.IsFinished()) {
				if (health > 0)
					SetState(PlaneState.Normal);
				else
					SetState(PlaneState.DieLoop);
			}
			break;
		case PlaneState.DieLoop :
			if (animController.IsFinished()) {
				GameController.PlayerDead(playerTeamID, playerID);
				Destroy(self);
			}
			break;
		}
			
			
		// While jammed, the plane neither steers nor moves.
		if (jammerTime <= 0) {
			// Autopilot steering starts only after 10 seconds of level time and turns toward the
			// target at 2 * deltaTime.
			if (autoPilotTarget && Time.timeSinceLevelLoad > 10) {
				q = Quaternion.LookRotation(autoPilotTarget.position - myTransform.position);
				myTransform.rotation = Quaternion.Slerp(myTransform.rotation, q, Time.deltaTime * 2f);
			}
			// The base speed of 100 (150 on iPad) gets speedBoost added while its timer runs, so
			// SpeedDown gives 100 - 50 = 50.
			myTransform.position += myTransform.forward * (Time.deltaTime * (speed + (speedBoostTime <= 0 ? 0 : speedBoost)));
			Globals.ValidateBounds(myTransform);
		}
		
		frame = animController.GetFrame();
		// Frame index to grid cell: frame 11 with 8 per row gives column 3, row 1, so the pixel
		// offset is (90, 30).
		x = frame % framesPerRow;
		y = frame / framesPerRow;
		mesh.uv = Globals.HelperGetPlaneUV(x * PlaneSize, y * PlaneSize, PlaneSize, PlaneSize, texture.width, texture.height);
	}
    
	/// <summary>
	/// For Normal, the wing states, Die and DieLoop, the clip index is the state's enum value. Any
	/// other state returns without changing state.
	/// </summary>
	public virtual void SetState(PlaneState newState)
	{
		switch (newState) {
		case PlaneState.Normal :
			animController.SetClip(Globals.planeAnim[(int)newState]);
			break;
		case PlaneState.WingLeft :
			animController.SetClip(Globals.planeAnim[(int)newState]);
			GameController.Play(Sound.PLANE_LEFT);
			break;
		case PlaneState.WingRight :
			animController.SetClip(Globals.planeAnim[(int)newState]);
			GameController.Play(Sound.PLANE_RIGHT);
			break;
		case PlaneState.WingLoop :
			// WingLoop plays the wing clip backwards, from end to start, to level out. From any
			// state other than a wing state it becomes Normal instead.
			if (state == PlaneState.WingLeft)
				animController.SetClip(new AnimClip(Globals.planeAnim[1].end, Globals.planeAnim[1].start, Globals.planeAnim[1].fps, 0));
			else if (state == PlaneState.WingRight)
				animController.SetClip(new AnimClip(Globals.planeAnim[2].end, Globals.planeAnim[2].start, Globals.planeAnim[1].fps, 0));
			else {
				newState = PlaneState.Normal;
				animController.SetClip(Globals.planeAnim[(int)newState]);
			}
			break;
		case PlaneState.Die :
			// A hit while already in Die keeps the running clip rather than restarting it.
			if (state != PlaneState.Die) 
				animController.SetClip(Globals.planeAnim[(int)newState]);
			break;
		case PlaneState.DieLoop :
			// Removing the collider, rigidbody and joystick stops further hits and input during
			// the blast.
			Destroy(self.GetComponent<Collider>());
			Destroy(self.GetComponent<Rigidbody>());
			Destroy(joystickGameObj);
			animController.SetClip(Globals.planeAnim[(int)newState]);
			GameController.Play(Sound.PLANE_BLAST);
			break;
		default :
			return;
		}
		state = newState;
	}
	
	/// <summary>
	/// A hit counts with friendly fire on or from another team. A plane's own weapon hits it only
	/// if bHitOwner is set. The attacker is credited with the damage actually applied.
	/// </summary>
	public virtual void TakeDamageFromWepon(Wepon wepon)
	{
		if (wepon) {
			if (Globals.bFriendlyFire || wepon.playerTeamID != playerTeamID) {
				if (wepon.owner != this || wepon.bHitOwner) {
                    float impact = TakeDamage(wepon.weponData.impact);
					if (wepon.owner)
                      wepon.owner.DidDamaged(impact, this);
				}
			}
		}
	}
	
	/// <summary>
	/// A shield absorbs one hit and is used up; invincibility absorbs every hit. Damage is capped
	/// at the remaining health: with health 15 and impact 20, health drops to 0 and the score by
	/// 15. Returns the amount applied, and any call drops the autopilot target.
	/// </summary>
	public virtual float TakeDamage(float impact)
	{
		if (autoPilotTarget)
			autoPilotTarget = null;
		
		if (shield) {
			impact = 0;
			Destroy(shield);
			shield = null;
		} else if (invincibleTime > 0) {
			impact = 0;
		}
		if (impact != 0) {
			if (health < impact)
				impact = health;
			health = (int)(health - impact);
			Globals.score[playerTeamID][playerID] = (int)(Globals.score[playerTeamID][playerID] - impact);
			// Every nonzero hit enters Die; when the clip ends, Update decides whether the plane
			// survives.
			SetState(PlaneState.Die);
			healthBar.UpdateHealth(health);
		}
		return impact;
	}
	
	public virtual void DidDamaged(float impact, Player toPlayer)
	{
		Globals.score[playerTeamID][playerID] = (int)(Globals.score[playerTeamID][playerID] + impact);
	}
	
	/// <summary>
	/// Adds at most one shield, as a child mesh drawn from entry 23 of Globals.imageData.
	/// </summary>
	public virtual void SetupShield()
	{
		if (!shield) {
			shield = new GameObject("Shield");
			shield.transform.position = new Vector3(myTransform.position.x, 10, myTransform.position.z);
			shield.transform.parent = myTransform;
			Mesh mesh = Globals.HelperAddPlaneMesh(shield, Globals.imageData[23].width, Globals.imageData[23].height, true, "Transparent/Diffuse", Color.cyan, Globals.texElements);
			mesh.uv = Globals.HelperGetPlaneUV(Globals.imageData[23].x, Globals.imageData[23].y, Globals.imageData[23].width, Globals.imageData[23].height, Globals.texElements.width, Globals.texElements.height);
		}
	}

	public virtual void SetupInvincible()
	{
		// Also gives +30 speed for 5 s. Collecting it again refreshes the timers without adding a
		// second effect.
		invincibleTime = 5;
		speedBoostTime = 5;
		speedBoost = 30;
		if (!invincibleFx) {
			invincibleFx = new GameObject("Invincible Effect");
			invincibleFx.transform.position = new Vector3(myTransform.position.x, -10, myTransform.position.z);
			invincibleFx.transform.parent = myTransform;
			Mesh mesh = Globals.HelperAddPlaneMesh(invincibleFx, Globals.imageData[23].width, Globals.imageData[23].height, true, "Transparent/Diffuse", Color.green, Globals.texElements);
			mesh.uv = Globals.HelperGetPlaneUV(Globals.imageData[23].x, Globals.imageData[23].y, Globals.imageData[23].width, Globals.imageData[23].height, Globals.texElements.width, Globals.texElements.height);
		}
	}
	
	/// <summary>
	/// Reached through SendMessage from the SearchTarget child. Enemy planes entering the box
	/// replace any earlier target; planes of the same team are ignored.
	/// </summary>
	public virtual void OnTargetEnter(GameObject obj)
	{
		switch (obj.tag) {
			case "Player": {
				Player player = (Player) obj.GetComponent(typeof(Player));
				if (player.playerTeamID != playerTeamID)
					autoPilotTarget = obj.transform;
				break;
			}
		}
	}
	
	public virtual void OnTriggerEnter(Collider other)
	{
		// Contact with another plane drops the target and, when airplane collision is on, deals 5
		// damage.
		if (other.tag == "Player") {
			if (autoPilotTarget)
				autoPilotTarget = null;
			if (Globals.bAirplaneCollision) {
				GameController.Play(Sound.PLANE_COLLISION);
				TakeDamage(5);
			}
		} else if (other.tag == "Wepon") {
			TakeDamageFromWepon((Wepon) other.GetComponent(typeof(Wepon)));
		} else if (other.tag == "Collectible") {
			Collectible collectible = (Collectible) other.GetComponent(typeof(Collectible));
			switch (collectible.collectibleType) {
			case CollectibleType.FirstAid :
				// From health 80 this clamps to 100, but the score still gains the full 40.
				health += 40;
				Globals.score[playerTeamID][playerID] += 40;
				if (health > 100)
					health = 100;
				healthBar.UpdateHealth(health);
				break;
			case CollectibleType.Invincible :
				SetupInvincible();
				break;
			case CollectibleType.SpeedUp :
				// A speed pick-up replaces any running boost, including the one from
				// invincibility.
				speedBoostTime = 5;
				speedBoost = 50;
				break;
			case CollectibleType.SpeedDown :
				speedBoostTime = 5;
				speedBoost = -50;
				break;
			case CollectibleType.Shield :
				SetupShield();
				break;
			case CollectibleType.MachineGun :
				// Fires a dual shot at once, without checking fireDelay or ammo.
				StartCoroutine(Wepon.Fire(WeponType.DUAL_NORMAL, this, -1));
				break;
			case CollectibleType.Jammer :
				// Stops steering and movement for 3 seconds. From a wing state it unwinds; from
				// other states SetState turns this into Normal.
				jammerTime = 3;
				SetState(PlaneState.WingLoop);
				break;
			case CollectibleType.Bomb :
				TakeDamage(20);
				break;
			case CollectibleType.Wepon :
				// Normal weapon pick-ups add 5 bullets; every other type is queued.
				if (collectible.weponType == WeponType.NORMAL)
					bulletCnt += 5;
				else
					weponStack.Enqueue(collectible.weponType);
				break;
			}
		}
	}
}
