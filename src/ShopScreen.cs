/*
 * Handles mouse input on the shop screen. While shopping is enabled and no interface window holds
 * focus, Update samples the mouse each frame. Movement becomes hover changes, and a left press
 * becomes a pick that is handed to the shop. Hover state keeps the group and version under the
 * cursor. When the group changes, the old group gets its current version back and the new group
 * swaps in its next version with a small scale-up. When a window takes focus, any hover is undone
 * so nothing stays highlighted behind it.
 */
using UnityEngine;

public class ShopScreen : BaseGameScreen
{
	private ShopRoot  m_inGameRoot     = null;
	private bool      m_leftMouseDown  = false;

	private Vector3   m_mousePosition     = Vector3.zero;
	private Vector3   m_lastMousePosition = Vector3.zero;

	private Shop.ItemVersionGroup  m_mouseOverShopItemGroup   = null;
	private Shop.ItemVersion       m_mouseOverShopItemVersion = null;

	/// <summary>
	/// Starts false, and Awake sets it false again, so Update ignores the mouse until something
	/// sets ShoppingEnabled.
	/// </summary>
	private bool      m_shoppingEnabled = false;
	#region Screen Overriden Functions and Properties

	override public void Awake()
	{
		base.Awake();

		m_shoppingEnabled = false;

		// Index 0 is read without a check, so ShopRoot must have at least one music track.
		AudioClip tempAudioClip = ShopRoot.m_musicTracks[0];
		AudioManager.Instance.ChangeMusicTrack(tempAudioClip, true);

		// remember the nodes to be destroyed
		m_nodesToDestroyOnShutdown.Add("LocationBackgroundRoot");
		m_nodesToDestroyOnShutdown.Add("StageRoot");
		m_nodesToDestroyOnShutdown.Add("ShopRoot");
		m_nodesToDestroyOnShutdown.Add("TrophyRoot");
		m_nodesToDestroyOnShutdown.Add("TrophyLocationRoot");
		m_nodesToDestroyOnShutdown.Add("InterfaceManager");
		m_nodesToDestroyOnShutdown.Add("ObjectPoolManager");
		m_nodesToDestroyOnShutdown.Add("ParticleSystemManager");
	}

	override public void OnDestroy()
	{
		base.OnDestroy();

		m_inGameRoot                = null;

		m_mouseOverShopItemGroup    = null;
		m_mouseOverShopItemVersion  = null;
	}

	override public void Start()
	{
		base.Start();

		m_menuWindow = ShopRoot.m_shopTopInterfaceBar.m_shopMainMenu;

		// The Intro state is requested only when a GameMode exists in the scene; otherwise Start
		// carries on without it.
		GameMode gameMode = FindObjectOfType(typeof(GameMode)) as GameMode;

		if (gameMode != null)
		{
			gameMode.GameStateController.ChangeState("Intro", null, null);
		}

		TrophyManager.Instance.UnlockTrophies(TrophyManager.UnlockType.ShopPurchase);
	}

	override public void Shutdown()
	{
		base.Shutdown();
	}

	override public void Update()
	{
		base.Update();

		if (ShoppingEnabled == true)
		{
			if (InterfaceManager.DoesWindowAlreadyHaveFocus == false)
			{
				m_mousePosition = Input.mousePosition;

				// MouseMoved runs only on frames where the position changed. Because the focus
				// branch resets m_lastMousePosition to zero, the first frame back usually counts
				// as movement and hover is re-evaluated.
				if (m_mousePosition != m_lastMousePosition)
				{
					MouseMoved();
				}

				// m_leftMouseDown keeps press and release paired, so a release is only reported
				// after a press seen here, and a release missed while a dialog held focus is
				// reported once the button is seen up.
				if (m_leftMouseDown == false && Input.GetMouseButtonDown(0) == true)
				{
					m_leftMouseDown = true;
					MousePressed(0);
				}
				else if (m_leftMouseDown == true && Input.GetMouseButton(0) == false)
				{
					m_leftMouseDown = false;
					MouseReleased(0);
				}

				m_lastMousePosition = m_mousePosition;
			}
			else
			{
				// While a window has focus, the hovered group is restored and cleared, so when
				// focus returns there is no hover.
				if (m_mouseOverShopItemGroup != null)
				{
					MouseExitItemGroup(m_mouseOverShopItemGroup, m_mouseOverShopItemVersion);

					m_mouseOverShopItemGroup = null;
					m_mouseOverShopItemVersion = null;
				}

				m_lastMousePosition = Vector3.zero;
			}
		}
	}
	#endregion

	private void MousePressed(int button)
	{
		if (UIManager.instance.blockInput)
		{
			return;
		}

		if (button == 0)
		{
			// Only the first Transform hit is passed on. Nothing happens if there is no hit or no
			// ShopRoot is found.
			m_hits = Pick(m_mousePosition, 256);

			Transform hitTransform;
			RaycastHit hit;

			if (GetFirstHitOfType(m_hits, typeof(Transform), out hitTransform, out hit) == true)
			{
				if (ShopRoot != null)
				{
					ShopRoot.m_shop.MousePressedOnGameObject(hitTransform.gameObject);
				}
			}
		}
	}

	private void MouseReleased(int button)
	{

	}

	private void MouseMoved()
	{
		Transform hitTransform;
		RaycastHit hit;

		Shop.ItemVersionGroup newMouseOverItemInventoryGroup = null;
		Shop.ItemVersion      newMouseOverShopItemVersion    = null;

		// If the UI manager declines mouse-over, both new values stay null, which exits any
		// current hover below.
		if (UIManager.instance.DoMouseOver() == true)
		{
			m_hits = Pick(m_mousePosition, 256);

			if (GetFirstHitOfType(m_hits, typeof(Transform), out hitTransform, out hit) == true)
			{
				// The cast throws unless the current screen is a ShopScreen.
				ShopRoot shopRoot = ((ShopScreen)ScreenManager.Instance.CurrentScreen).ShopRoot;

				if (shopRoot != null)
				{
					Shop.ItemVersionGroup shopItemGroup;
					Shop.ItemVersion      shopItemVersion;

					if (shopRoot.m_shop.GetShopItemData(hitTransform.gameObject, out shopItemGroup, out shopItemVersion))
					{
						newMouseOverShopItemVersion = shopItemVersion;
						newMouseOverItemInventoryGroup = shopItemGroup;
					}
				}
			}
		}

		// newMouseOverShopItemGroup needs to be updated!
		if (m_mouseOverShopItemGroup != newMouseOverItemInventoryGroup)
		{
			// Exit runs before the fields change, so the old group is restored with the version it
			// was entered with. Moving between two versions of the same group does nothing, since
			// only the group is compared.
			if (m_mouseOverShopItemGroup != null)
			{
				MouseExitItemGroup(m_mouseOverShopItemGroup, m_mouseOverShopItemVersion);

				m_mouseOverShopItemGroup   = null;
				m_mouseOverShopItemVersion = null;
			}

			m_mouseOverShopItemGroup   = newMouseOverItemInventoryGroup;
			m_mouseOverShopItemVersion = newMouseOverShopItemVersion;

			if (m_mouseOverShopItemGroup != null)
			{
				MouseEnterItemGroup(m_mouseOverShopItemGroup, m_mouseOverShopItemVersion);
			}
		}
	}

	public void MouseEnterItemGroup(Shop.ItemVersionGroup shopItemGroup, Shop.ItemVersion shopItemVersion)
	{
		// Shows the group's next version in place of its current one. The current scale is copied
		// first so the tween grows from where the current version was. Nothing happens unless both
		// versions exist.
		Shop.ItemVersion currentVersion = shopItemGroup.GetCurrentVersion();
		Shop.ItemVersion nextVersion    = shopItemGroup.GetNextVersion();

		if (currentVersion != null && nextVersion != null)
		{
			currentVersion.m_gameObject.SetActiveRecursively(false);
			nextVersion.m_gameObject.SetActiveRecursively(true);

			nextVersion.m_gameObject.transform.localScale = currentVersion.m_gameObject.transform.localScale;

			// Grows to 1.05 in x and y over 0.1 seconds; z stays at 1.
			iTween.ScaleTo(nextVersion.m_gameObject, iTween.Hash("x",1.05f, "y",1.05f, "z",1.0f, "time",0.1f, "easetype",iTween.EaseType.linear));
		}
	}

	public void MouseExitItemGroup(Shop.ItemVersionGroup shopItemGroup, Shop.ItemVersion shopItemVersion)
	{
		// Reverses MouseEnterItemGroup. The current version reappears at the next version's
		// present scale and tweens back to 1, so an exit during the grow tween shrinks from the
		// enlarged size.
		Shop.ItemVersion currentVersion = shopItemGroup.GetCurrentVersion();
		Shop.ItemVersion nextVersion    = shopItemGroup.GetNextVersion();

		if (currentVersion != null && nextVersion != null)
		{
			currentVersion.m_gameObject.SetActiveRecursively(true);
			nextVersion.m_gameObject.SetActiveRecursively(false);

			currentVersion.m_gameObject.transform.localScale = nextVersion.m_gameObject.transform.localScale;

			iTween.ScaleTo(currentVersion.m_gameObject, iTween.Hash("x",1.0f, "y",1.0f, "z",1.0f, "time",0.1f, "easetype",iTween.EaseType.linear));
		}
	}

	#region Properties

	public ShopRoot ShopRoot
	{
		get
		{
			// use this instead of a cached inspector press, got to make sure we are looking at the correct screen
			if (m_inGameRoot == null) m_inGameRoot  = FindObjectOfType(typeof(ShopRoot)) as ShopRoot;

			return m_inGameRoot;
		}
	}

	public bool ShoppingEnabled
	{
		get { return m_shoppingEnabled; }
		set { m_shoppingEnabled = value; }
	}

	#endregion
}
