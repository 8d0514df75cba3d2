/*
 * Shop game mode. Awake builds an Intro and a Shopping state on the base class's state controller,
 * OnDestroy clears both, and Update advances the controller once every frame.
 */
using UnityEngine;

public class GameModeShop : GameMode
{
	protected GameModeShopState_Intro m_shopStateIntro;
	protected GameModeShopState_Shopping m_shopStateShopping;

	public override void Awake()
	{
		base.Awake();

		m_shopStateIntro = new GameModeShopState_Intro("Intro", m_gameStateController);
		m_shopStateShopping = new GameModeShopState_Shopping("Shopping", m_gameStateController);
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		m_shopStateIntro = null;
		m_shopStateShopping = null;
	}

	// Use this for initialization
	public override void Start()
	{
		base.Start();
	}

	// Update is called once per frame
	public virtual void Update()
	{
		// All per-frame shop behaviour runs inside the current state through this call.
		m_gameStateController.Update();
	}
}
