/*
 * Base for game modes. Each mode creates a GameStateController for itself in Awake and exposes it.
 * By default no micro-game is returned and lost lives are ignored; derived modes override these.
 */
using UnityEngine;

public class GameMode : Base
{
    protected GameStateController m_gameStateController;

    public override void Awake()
    {
        base.Awake();

        m_gameStateController = new GameStateController(this);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        m_gameStateController = null;
    }

    public GameStateController GameStateController { get { return m_gameStateController; } }

    // Virtual methods overridden by game modes which are derived.
    public virtual BaseMicroGame GetMicroGameForServiceType( ServicesManager.ServiceType serviceType )
    {
        return null;
    }

    public virtual void LoseLife( GameObject fromGameObject )
    {
    }
}
