using UnityEngine;

/// <summary>
/// Turns a resting character over from its back sprite to its front sprite, as
/// CharacterMotionState_TurnFrontToBack does the other way.
/// </summary>
public class CharacterMotionState_TurnBackToFront : CharacterMotionState_TurnFrontToBack
{
    public CharacterMotionState_TurnBackToFront(string name, MotionController motionController) : base(name, motionController)
    {
        m_direction = Character.DirectionType.Front;
    }
}
