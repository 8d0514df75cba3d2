using UnityEngine;


/// <summary>
/// Interface for defining widget containers. Widgets like
/// EZWindow only serve as containers of other widgets.
/// </summary>
public interface IUIContainer : IUIObject
{
	/// <summary>
	/// Children are added and removed as GameObjects.
	/// </summary>
	void AddChild(GameObject go);
	void RemoveChild(GameObject go);
}
