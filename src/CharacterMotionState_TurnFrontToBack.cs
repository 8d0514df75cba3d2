using UnityEngine;

/// <summary>
/// Turns a resting character (e.g. a sunbather on a mat) over from its front sprite to its back sprite,
/// keeping its lying, sitting or standing pose, and goes back to resting that way.
/// </summary>
public class CharacterMotionState_TurnFrontToBack : MotionState
{
    private Character.MotionType m_restMotion;

    // The facing the character turns to; CharacterMotionState_TurnBackToFront turns the other way.
    protected Character.DirectionType m_direction = Character.DirectionType.Back;

    public CharacterMotionState_TurnFrontToBack(string name, MotionController motionController) : base(name, motionController) { }

    public override void Enter(object param1, object param2)
    {
        // Actions and start motions turn into the pose they belong to.
        switch (m_character.CurrentMotionType)
        {
        case Character.MotionType.SitStart:
        case Character.MotionType.SitAction01:
        case Character.MotionType.SitAction02:
        case Character.MotionType.Eat:
            m_restMotion = Character.MotionType.SitIdle;
            break;
        case Character.MotionType.StandIdle:
        case Character.MotionType.StandAction01:
        case Character.MotionType.StandAction02:
            m_restMotion = Character.MotionType.StandIdle;
            break;
        case Character.MotionType.CrouchStart:
        case Character.MotionType.CrouchIdle:
            m_restMotion = Character.MotionType.CrouchIdle;
            break;
        default:
            m_restMotion = Character.MotionType.Lie;
            break;
        }

        // The new facing shows its own sprite, so the pose is played again on it.
        m_character.ChangeDirection(m_direction);
        m_character.ChangeMotion(m_restMotion);
    }

    public override void Exit()
    {
    }

    public override void Update()
    {
        if (m_restMotion == Character.MotionType.StandIdle)
        {
            m_character.MotionController.ChangeState("Idle", m_direction, m_restMotion);
        }
        else
        {
            m_character.MotionController.ChangeState("SitDown", m_direction, m_restMotion);
        }
    }
}
