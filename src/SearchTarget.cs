/*
 * Creates a trigger box attached to a parent transform and passes every object that enters it to
 * the owner's OnTargetEnter through SendMessage. Player uses it as a forward search area for AI
 * planes.
 */
using UnityEngine;

public class SearchTarget : MonoBehaviour
{
	GameObject owner;
    Vector3 size;

	public static SearchTarget Create(GameObject owner, Vector3 size, Vector3 offset, Transform parent)
	{
		GameObject gameObj = new GameObject("Search Target");
		if (parent) {
			gameObj.transform.parent = parent;
			gameObj.transform.position = parent.position;
			gameObj.transform.rotation = parent.rotation;
		}
		// The offset is in the parent's local space, so (0, 0, 100) puts the box 100 units ahead
		// of the parent.
		gameObj.transform.localPosition += offset;
		SearchTarget comp = (SearchTarget) gameObj.AddComponent(typeof(SearchTarget));
		comp.owner = owner;
		comp.size = size;
		return comp;
	}
	
	public virtual void Start()
	{
		// A faint outline of the box is drawn only in the editor.
		if (Application.isEditor)
			Globals.HelperAddPlaneMesh(gameObject, (int) size.x, (int) size.z, true, "Transparent/Diffuse", new Color(1f, 1f, 1f, 0.1f), null);
		Rigidbody rigidBody = (Rigidbody) gameObject.AddComponent(typeof(Rigidbody));
		rigidBody.useGravity = false;
		rigidBody.isKinematic = true;
		BoxCollider boxCollider = (BoxCollider) gameObject.AddComponent(typeof(BoxCollider));
		boxCollider.isTrigger = true;
		boxCollider.size = size;
	}
	
	public virtual void OnTriggerEnter(Collider other)
	{
		// Every entering collider is reported, and the owner does the filtering.
		owner.SendMessage("OnTargetEnter", other.gameObject);
	}
}
