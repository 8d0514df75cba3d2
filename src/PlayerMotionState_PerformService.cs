using UnityEngine;

/// <summary>
/// Plays the clerk's work at a station for a service (param1 Station, param2 ServiceType): faces the
/// station's direction, runs the start motion into the idle loop, and on EndService plays the end
/// motion and returns to Idle.
/// </summary>
public class PlayerMotionState_PerformService : MotionState
{
    private enum SubState
    {
        Starting,
        Working,
        Ending
    }

    // A looping clip never finishes, so start and end motions also end after this time.
    private const float MAX_TRANSITION_TIME = 2.0f;

    private SubState m_subState;
    private float m_subStateTime;
    private Character.MotionType m_idleMotion;
    private Character.MotionType m_endMotion;

    public PlayerMotionState_PerformService(string name, MotionController motionController) : base(name, motionController) { }

    public override void Enter(object param1, object param2)
    {
        Station station = (Station)param1;
        ServicesManager.ServiceType serviceType = (param2 is ServicesManager.ServiceType) ? (ServicesManager.ServiceType)param2 : ServicesManager.ServiceType.None;

        m_idleMotion = station.GetPerformServiceIdleMotionType(serviceType);
        m_endMotion = station.GetPerformServiceEndMotionType(serviceType);

        m_character.ChangeDirection(station.GetPerformServiceDirectionType(serviceType));
        m_character.ChangeMotion(station.GetPerformServiceStartMotionType(serviceType));
        m_subState = SubState.Starting;
        m_subStateTime = 0.0f;
    }

    public override void Exit()
    {
    }

    public override void Update()
    {
        m_subStateTime += Time.deltaTime;
        bool motionDone = m_character.IsCurrentMotionFinished() || m_subStateTime >= MAX_TRANSITION_TIME;

        switch (m_subState)
        {
        case SubState.Starting:
            if (motionDone)
            {
                m_character.ChangeMotion(m_idleMotion);
                m_subState = SubState.Working;
            }
            break;
        case SubState.Ending:
            if (motionDone)
            {
                m_character.MotionController.ChangeState("Idle");
            }
            break;
        }
    }

    /// <summary>
    /// Called by the clerk's brain when there is nobody left to serve.
    /// </summary>
    public void EndService()
    {
        m_character.ChangeMotion(m_endMotion);
        m_subState = SubState.Ending;
        m_subStateTime = 0.0f;
    }
}
