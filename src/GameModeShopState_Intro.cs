using UnityEngine;

/// <summary>
/// Shop arrival: shows the start notifier with the shop closed to the mouse, then opens it.
/// </summary>
public class GameModeShopState_Intro : GameModeShopState
{
	private NotifierWindow m_startNotifierWindow;

	public GameModeShopState_Intro(string name, GameStateController gameStateController)
		: base(name, gameStateController)
	{
	}

	~GameModeShopState_Intro()
	{
		m_startNotifierWindow = null;
	}

	public override void Enter(object param1, object param2)
	{
		ShopScreen shopScreen = (ShopScreen)ScreenManager.Instance.CurrentScreen;
		shopScreen.ShoppingEnabled = false;

		m_startNotifierWindow = shopScreen.ShopRoot.m_shopStartNotifierWindow;
		if (m_startNotifierWindow != null)
		{
			m_startNotifierWindow.ShowWindow(false);
		}
	}

	public override void Exit()
	{
	}

	public override void Update()
	{
		// The notifier closes itself after its duration and is inactive once it has slid away.
		if (m_startNotifierWindow == null || m_startNotifierWindow.gameObject.active == false)
		{
			m_gameMode.GameStateController.ChangeState("Shopping", null, null);
		}
	}
}
