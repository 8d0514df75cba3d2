using UnityEngine;

/// <summary>
/// Plays the cheer facing front, then returns to Idle (which walks on if a route is still running).
/// </summary>
public class CharacterMotionState_Cheer : MotionState
{
    // A looping cheer clip would never finish, so the cheer is also ended after this time.
    private const float MAX_CHEER_TIME = 2.0f;

    private float m_cheerTime;

    public CharacterMotionState_Cheer(string name, MotionController motionController) : base(name, motionController) { }

    public override void Enter(object param1, object param2)
    {
        m_cheerTime = 0.0f;
        m_character.ChangeDirection(Character.DirectionType.Front);
        // Cleared first so a second cheer replays the clip.
        m_character.CurrentMotionType = Character.MotionType.None;
        m_character.ChangeMotion(Character.MotionType.Cheer);
    }

    public override void Exit()
    {
    }

    public override void Update()
    {
        m_cheerTime += Time.deltaTime;
        if (m_character.IsCurrentMotionFinished() || m_cheerTime >= MAX_CHEER_TIME)
        {
            m_character.MotionController.ChangeState("Idle");
        }
    }
}
