using UnityEngine;

/// <summary>
/// Holds the character still, facing front on a paused stand pose, while the player drags it; the
/// customer's brain moves it with the cursor.
/// </summary>
public class CharacterMotionState_BeingDragged : MotionState
{
    public CharacterMotionState_BeingDragged(string name, MotionController motionController) : base(name, motionController) { }

    public override void Enter(object param1, object param2)
    {
        m_character.ChangeDirection(Character.DirectionType.Front);
        m_character.ChangeMotion(Character.MotionType.DraggedStart);
    }

    public override void Exit()
    {
    }

    public override void Update()
    {
    }
}
