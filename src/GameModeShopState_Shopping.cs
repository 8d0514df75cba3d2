using UnityEngine;

/// <summary>
/// The shop takes the mouse: hovering previews an item's next version, clicking opens the purchase
/// window. Leaving goes through the top bar or the shop menu.
/// </summary>
public class GameModeShopState_Shopping : GameModeShopState
{
	public GameModeShopState_Shopping(string name, GameStateController gameStateController)
		: base(name, gameStateController)
	{
	}

	public override void Enter(object param1, object param2)
	{
		((ShopScreen)ScreenManager.Instance.CurrentScreen).ShoppingEnabled = true;
	}

	public override void Exit()
	{
		ShopScreen shopScreen = ScreenManager.Instance.CurrentScreen as ShopScreen;
		if (shopScreen != null)
		{
			shopScreen.ShoppingEnabled = false;
		}
	}

	public override void Update()
	{
	}
}
