using UnityEngine;

/// <summary>
/// Settles the character at a station in a direction and motion (param1 DirectionType, param2
/// MotionType; front and sit_start by default): a start motion runs into its idle loop (sit, crouch,
/// work), and random sit or lie actions, or a motion played from outside such as eating, return to it.
/// </summary>
public class CharacterMotionState_SitDown : MotionState
{
    private Character.MotionType m_idleMotion;
    private float m_actionTimer;

    public CharacterMotionState_SitDown(string name, MotionController motionController) : base(name, motionController) { }

    public override void Enter(object param1, object param2)
    {
        Character.DirectionType direction = (param1 is Character.DirectionType) ? (Character.DirectionType)param1 : Character.DirectionType.Front;
        Character.MotionType startMotion = (param2 is Character.MotionType) ? (Character.MotionType)param2 : Character.MotionType.SitStart;

        switch (startMotion)
        {
        case Character.MotionType.SitStart:
            m_idleMotion = Character.MotionType.SitIdle;
            break;
        case Character.MotionType.CrouchStart:
            m_idleMotion = Character.MotionType.CrouchIdle;
            break;
        case Character.MotionType.WorkStart:
            m_idleMotion = Character.MotionType.WorkIdle;
            break;
        default:
            m_idleMotion = startMotion;
            break;
        }

        m_character.ChangeDirection(direction);
        m_character.ChangeMotion(startMotion);
        ResetActionTimer();
    }

    public override void Exit()
    {
    }

    public override void Update()
    {
        if (m_character.CurrentMotionType != m_idleMotion)
        {
            if (m_character.IsCurrentMotionFinished())
            {
                m_character.ChangeMotion(m_idleMotion);
                ResetActionTimer();
            }
            return;
        }

        if (!m_character.IdleActionsEnabled)
        {
            return;
        }

        m_actionTimer -= Time.deltaTime;
        if (m_actionTimer > 0.0f)
        {
            return;
        }
        ResetActionTimer();

        if (m_idleMotion == Character.MotionType.SitIdle && m_character.m_numSitActions > 0)
        {
            int action = Random.Range(0, Mathf.Min(m_character.m_numSitActions, 2));
            m_character.ChangeMotion(action == 0 ? Character.MotionType.SitAction01 : Character.MotionType.SitAction02);
        }
        else if (m_idleMotion == Character.MotionType.Lie)
        {
            m_character.ChangeMotion(Character.MotionType.LieAction01);
        }
    }

    private void ResetActionTimer()
    {
        m_actionTimer = Random.Range(m_character.m_minSitActionTime, m_character.m_maxSitActionTime);
    }
}
