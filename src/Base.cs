using UnityEngine;

/// <summary>
/// Base for the game's behaviours: the overridable Awake/Start/OnDestroy entry points, the local
/// scale the object starts with, and helpers that iTween callbacks reach by name.
/// </summary>
public class Base : MonoBehaviour
{
	protected Vector3 m_defaultLocalScale;

	public virtual void Awake()
	{
		m_defaultLocalScale = transform.localScale;
	}

	public virtual void Start()
	{
	}

	public virtual void OnDestroy()
	{
	}

	public Vector3 DefaultLocalScale
	{
		get { return m_defaultLocalScale; }
		set { m_defaultLocalScale = value; }
	}

	/// <summary>
	/// A point given in this object's local space, placed by its position and rotation only.
	/// </summary>
	public Vector3 TransformPointNoScale(Vector3 localPoint)
	{
		return transform.position + transform.rotation * localPoint;
	}

	/// <summary>
	/// Called through iTween's oncomplete with the object to hide as its parameter.
	/// </summary>
	public void HideGameObject(GameObject gameObjectToHide)
	{
		gameObjectToHide.SetActiveRecursively(false);
	}
}
