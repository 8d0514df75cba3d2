/*
 * Agency-map game mode. Awake builds an intro state and an idle state on the controller from
 * GameMode, and each Update advances that controller.
 */
using UnityEngine;

public class GameModeAgencyMap : GameMode
{
    protected GameModeAgencyMapState_Intro m_agencyMapStateIntro;
    protected GameModeAgencyMapState_Idle m_agencyMapStateIdle;
    
	public override void Awake()
	{
		// Must run first, because it creates the controller the states are given.
		base.Awake();

		m_agencyMapStateIntro = new GameModeAgencyMapState_Intro("Intro", m_gameStateController);
		m_agencyMapStateIdle = new GameModeAgencyMapState_Idle("Idle", m_gameStateController);
	}

    public override void OnDestroy()
    {
        base.OnDestroy();

        m_agencyMapStateIntro = null;
        m_agencyMapStateIdle = null;
    }

    public override void Start()
    {
        base.Start();
    }

    public virtual void Update()
    {
        m_gameStateController.Update();
    }
}
