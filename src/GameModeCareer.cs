/*
 * Career game mode. Awake builds intro, in-game, game-over and failed states on the inherited
 * controller, and Update advances it each frame. Lost lives are passed on to the in-game top
 * interface bar.
 */
using UnityEngine;

public class GameModeCareer : GameMode
{
    protected GameModeCareerState_Intro m_careerStateIntro;
    protected GameModeCareerState_InGame m_careerStateInGame;
    protected GameModeCareerState_GameOver m_careerStateGameOver;
    protected GameModeCareerState_Failed m_careerStateFailed;
    
	public override void Awake()
	{
		// Runs first so the controller exists before the four states receive it.
		base.Awake();

		m_careerStateIntro = new GameModeCareerState_Intro("Intro", m_gameStateController);
        m_careerStateInGame = new GameModeCareerState_InGame("InGame", m_gameStateController);
        m_careerStateGameOver = new GameModeCareerState_GameOver("GameOver", m_gameStateController);
        m_careerStateFailed = new GameModeCareerState_Failed("Failed", m_gameStateController);
	}

    public override void OnDestroy()
    {
        base.OnDestroy();

        m_careerStateIntro = null;
        m_careerStateInGame = null;
        m_careerStateGameOver = null;
        m_careerStateFailed = null;
    }

    public override void Start()
    {
        base.Start();
    }

    public virtual void Update()
    {
        m_gameStateController.Update();
    }

    public override void LoseLife( GameObject fromGameObject )
    {
        // Assumes the current screen is an InGameScreen; the cast throws otherwise.
        InGameRoot inGameRoot = ((InGameScreen)ScreenManager.Instance.CurrentScreen).InGameRoot;
        inGameRoot.m_inGameTopInterfaceBar.LoseLife(fromGameObject);
    }
}
