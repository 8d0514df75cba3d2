using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Per-screen registry of interface objects and the stack of which of them has input focus. The
/// screen's interface bar pushes itself first; a modal window pushed on top of it holds focus
/// until it pops itself.
/// </summary>
public class InterfaceManager : Base
{
	private static InterfaceManager m_instance = null;
	public static InterfaceManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = FindObjectOfType(typeof(InterfaceManager)) as InterfaceManager;

				if (m_instance == null)
				{
					GameObject gameObject = new GameObject("InterfaceManager");
					m_instance = gameObject.AddComponent<InterfaceManager>();
				}
			}

			return m_instance;
		}
	}

	private List<GameObject> m_gameObjects = new List<GameObject>();
	private List<GameObject> m_focusStack = new List<GameObject>();

	public override void OnDestroy()
	{
		base.OnDestroy();

		m_gameObjects = null;
		m_focusStack = null;
	}

	public void AddGameObject(GameObject interfaceObject)
	{
		if (m_gameObjects.Contains(interfaceObject) == false)
		{
			m_gameObjects.Add(interfaceObject);
		}
	}

	public void PushFocus(GameObject interfaceObject)
	{
		m_focusStack.Remove(interfaceObject);
		m_focusStack.Add(interfaceObject);
	}

	public void PopFocus(GameObject interfaceObject)
	{
		m_focusStack.Remove(interfaceObject);
	}

	public bool HasTopFocus(GameObject interfaceObject)
	{
		return m_focusStack.Count > 0 && m_focusStack[m_focusStack.Count - 1] == interfaceObject;
	}

	/// <summary>
	/// True when the object lies under an interface that a window above it has taken the focus
	/// from: the window covers it.
	/// </summary>
	public bool IsCovered(GameObject interfaceObject)
	{
		for (int i = 0; i < m_focusStack.Count - 1; ++i)
		{
			if (interfaceObject.transform.IsChildOf(m_focusStack[i].transform))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True while a window sits above the interface that took focus first.
	/// </summary>
	public static bool DoesWindowAlreadyHaveFocus
	{
		get { return Instance.m_focusStack.Count > 1; }
	}
}
