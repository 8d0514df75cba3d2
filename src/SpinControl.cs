/*
 * Implements a vertical picker. The player drags a container of items up and down; after release
 * it settles on the item nearest its target position. The button's press delegate starts a drag.
 * Update then follows the mouse's vertical travel since the press, clamped to a range taken from
 * the first and last items. Each frame Update picks the item that best centers at the target,
 * eases the container toward the target with SmoothDamp, and plays a sound when the nearest item
 * changes.
 */
using System;
using UnityEngine;

public class SpinControl : Base
{
	private enum SpinState
	{
		Idle,
		Dragging
	}

	/// <summary>
	/// Pairs an item's object with an integer value. Awake fills in the sprite, so it is hidden in
	/// the inspector.
	/// </summary>
	[Serializable]
	public class SpinControlItem
	{
		public GameObject m_gameObject;
		public int m_value;
		
		[HideInInspector]
		public PackedSprite m_sprite;

		~SpinControlItem()
		{
			m_gameObject = null;
			m_sprite     = null;
		}
	}
	
	public AudioClip           m_valueChangedAudioClip;
	public GameObject          m_scrollContainer;
	public SpinControlItem[]   m_items;
	
	private UIButton           m_button                      = null;
	
	private SpinState          m_spinState                   = SpinState.Idle;
	
	private Vector3            m_startDraggingMousePosition;
	private Vector3            m_startDraggingContainerPosition;
	
	/// <summary>
	/// The smoothed position actually written to the transform. The desired position is the target
	/// it eases toward, and the velocity holds SmoothDamp's state for y.
	/// </summary>
	private Vector3            m_containerPosition           = Vector3.zero;
	private Vector3            m_defaultContainerPosition    = Vector3.zero;
	private Vector3            m_desiredContainerPosition    = Vector3.zero;
	private Vector3            m_containerVelocity           = Vector3.zero;
	
	private int                m_currentItemIndex            = 0;
	/// <summary>
	/// Restart sets this to -1, so the next index change records the item without playing the
	/// sound.
	/// </summary>
	private int                m_lastHighlightItemIndex      = 0;
	
	private float              m_minScroll                   = 0;
	private float              m_maxScroll                   = 0;

	#region Base Overriden Functions

	override public void Awake()
	{
		base.Awake();

		m_defaultContainerPosition = m_containerPosition = m_scrollContainer.transform.localPosition; 

		m_button = gameObject.GetComponent<UIButton>();
		m_button.SetInputDelegate(ButtonInputDelegate);

		m_spinState = SpinState.Idle;

		// An item is centered when the container's y is the negative of the item's local y. The
		// range therefore runs 100 past the first item and 100 past the last. For example, items
		// at 0 and -300 give a min of -100 and a max of 400.
		m_minScroll = -(m_items[0               ].m_gameObject.transform.localPosition.y + 100);
		m_maxScroll = -(m_items[m_items.Length-1].m_gameObject.transform.localPosition.y - 100);

		for (int i=0; i<m_items.Length; i++)
		{
			m_items[i].m_sprite = m_items[i].m_gameObject.GetComponent<PackedSprite>();
		}
	}

	override public void OnDestroy()
	{
		base.OnDestroy();

		m_valueChangedAudioClip      = null;
		m_scrollContainer            = null;
		m_items                      = null;
		m_button                     = null;
	}
	#endregion
	
	#region Implementation

	public void Restart()
	{
		m_spinState   = SpinState.Idle;

		m_containerPosition        = m_defaultContainerPosition;
		// Only the target's y matters here; ScrollToCurrentItem(true) below moves it to item 0 and
		// snaps there.
		m_desiredContainerPosition = Vector3.zero;
		m_containerVelocity        = Vector3.zero;
		
		m_scrollContainer.transform.localPosition = m_containerPosition;
		
		m_lastHighlightItemIndex  = -1;
		m_currentItemIndex        =  0;
		
		ScrollToCurrentItem(true);
	}
			
	private void ButtonInputDelegate(ref POINTER_INFO pointerInfo)
	{
		if (pointerInfo.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			if (pointerInfo.targetObj == m_button)
			{
				m_spinState                      = SpinState.Dragging;
				// Records where the drag began, in both screen and container space.
				m_startDraggingMousePosition      = Input.mousePosition;
				m_startDraggingContainerPosition  = m_scrollContainer.transform.localPosition;
				
				m_desiredContainerPosition        = m_containerPosition = m_startDraggingContainerPosition;
				
				BaseGameScreen baseGameScreen = ((ScreenManager.Instance.CurrentScreen) as BaseGameScreen);
				// The button stays the screen's dragging object until Update sees both mouse
				// buttons up.
				baseGameScreen.DraggingObject = m_button.transform;
			}
		}
	}
	#endregion
	
	public void Update()
	{
		int nearestItemIndex = 0;
		
		// The large start value lets the first item win the first comparison; on ties the lower
		// index is kept.
		float minDistance = 999999.9f;
		
		for (int i=0; i<m_items.Length; i++)
		{
			// For example, a target y of 300 with items at 0, -150 and -300 gives distances 300,
			// 150 and 0, so index 2 is chosen.
			float distance = Mathf.Abs(m_desiredContainerPosition.y + m_items[i].m_gameObject.transform.localPosition.y);
			
			if (distance < minDistance)
			{
				minDistance      = distance;
				nearestItemIndex = i;
			}
		}

		m_currentItemIndex = nearestItemIndex;
		
		switch (m_spinState)
		{
		case SpinState.Idle:
			// The target stays where the drag left it until the eased speed drops below 15. Only
			// then does it jump to the nearest item's center.
			if (Mathf.Abs(m_containerVelocity.y) < 15.0f)
			{
				m_desiredContainerPosition.y = -m_items[m_currentItemIndex].m_gameObject.transform.localPosition.y;
			}
		
			break;
		
		case SpinState.Dragging:
			// Mouse and container y move one to one: raising the mouse 50 pixels raises the target
			// by 50 before clamping.
			m_desiredContainerPosition.y = m_startDraggingContainerPosition.y + (Input.mousePosition.y-m_startDraggingMousePosition.y);

			if (m_desiredContainerPosition.y < m_minScroll)
			{
				m_desiredContainerPosition.y = m_minScroll; 
			}
			
			if (m_desiredContainerPosition.y > m_maxScroll)
			{
				m_desiredContainerPosition.y = m_maxScroll; 
			}
			
			// The drag ends only when both buttons are up.
			if (Input.GetMouseButton(0) == false && Input.GetMouseButton(1) == false)
			{
				m_spinState = SpinState.Idle;

				BaseGameScreen baseGameScreen = ((ScreenManager.Instance.CurrentScreen) as BaseGameScreen);
				baseGameScreen.DraggingObject  = null;
			}
			
			break;
		}
		
		// With a smooth time of 0.075 seconds, the container trails the target slightly instead of
		// jumping to it.
		m_containerPosition.y = Mathf.SmoothDamp(m_containerPosition.y, m_desiredContainerPosition.y, ref m_containerVelocity.y, 0.075f);
		
		m_scrollContainer.transform.localPosition = m_containerPosition;
		
		if (m_lastHighlightItemIndex != m_currentItemIndex)
		{
			if (m_lastHighlightItemIndex != -1)
			{
				AudioManager.Instance.Play(m_valueChangedAudioClip, this.transform);
			}
			
			m_lastHighlightItemIndex = m_currentItemIndex;
		}
	}
	
	/// <summary>
	/// Centers the current item. With snap, position and velocity are set at once so no easing
	/// follows. Update recomputes the index from the target every frame, so a value set through
	/// CurrentItemIndex has effect only through this call.
	/// </summary>
	public void ScrollToCurrentItem(bool snap)
	{
		m_desiredContainerPosition.y = -m_items[m_currentItemIndex].m_gameObject.transform.localPosition.y;
		
		if (snap)
		{
			m_containerPosition.y     = m_desiredContainerPosition.y;
			m_scrollContainer.transform.localPosition = m_containerPosition;
			m_containerVelocity       = Vector3.zero;
		}
	}
	
	#region Properties
	
	public int CurrentItemIndex
	{
		get { return m_currentItemIndex; }
		set { m_currentItemIndex = value; }
	}
	
	#endregion
}
