using UnityEngine;

/// <summary>
/// Stands the character in a direction and idle motion (param1 DirectionType, param2 MotionType;
/// front and stand_idle by default), plays random stand actions, and starts walking as soon as the
/// character has a route to follow.
/// </summary>
public class CharacterMotionState_Idle : MotionState
{
    private Character.MotionType m_idleMotion;
    private float m_actionTimer;

    public CharacterMotionState_Idle(string name, MotionController motionController) : base(name, motionController) { }

    public override void Enter(object param1, object param2)
    {
        Character.DirectionType direction = (param1 is Character.DirectionType) ? (Character.DirectionType)param1 : Character.DirectionType.Front;
        m_idleMotion = (param2 is Character.MotionType) ? (Character.MotionType)param2 : Character.MotionType.StandIdle;

        m_character.ChangeDirection(direction);
        m_character.ChangeMotion(m_idleMotion);
        ResetActionTimer();
    }

    public override void Exit()
    {
    }

    public override void Update()
    {
        // MoveTo only starts the route; the walk itself is played and moved by the Walk state.
        if (m_character.SteeringController.FollowRoute.IsOn)
        {
            m_character.MotionController.ChangeState("Walk");
            return;
        }

        // An idle action, or a motion played from outside, runs to its end before the idle resumes.
        if (m_character.CurrentMotionType != m_idleMotion)
        {
            if (m_character.IsCurrentMotionFinished())
            {
                m_character.ChangeMotion(m_idleMotion);
                ResetActionTimer();
            }
            return;
        }

        if (!m_character.IdleActionsEnabled || m_idleMotion != Character.MotionType.StandIdle || m_character.m_numStandActions <= 0)
        {
            return;
        }

        m_actionTimer -= Time.deltaTime;
        if (m_actionTimer <= 0.0f)
        {
            int action = Random.Range(0, Mathf.Min(m_character.m_numStandActions, 2));
            m_character.ChangeMotion(action == 0 ? Character.MotionType.StandAction01 : Character.MotionType.StandAction02);
            ResetActionTimer();
        }
    }

    private void ResetActionTimer()
    {
        m_actionTimer = Random.Range(m_character.m_minStandActionTime, m_character.m_maxStandActionTime);
    }
}
