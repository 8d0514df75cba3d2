using UnityEngine;

/// <summary>
/// Moves the character by its steering force at its walk speed while it follows a route, faces it
/// the way it is going and plays the walk animation; back to Idle once the route is done.
/// </summary>
public class CharacterMotionState_Walk : MotionState
{
    private Character.DirectionType m_direction;

    public CharacterMotionState_Walk(string name, MotionController motionController) : base(name, motionController) { }

    public override void Enter(object param1, object param2)
    {
        m_direction = Character.DirectionType.None;
        if (m_character.CurrentDirectionObject == null)
        {
            m_character.ChangeDirection(Character.DirectionType.Front);
        }
        m_character.ChangeMotion(Character.MotionType.Walk);
    }

    public override void Exit()
    {
    }

    public override void Update()
    {
        if (!m_character.SteeringController.FollowRoute.IsOn)
        {
            m_character.MotionController.ChangeState("Idle");
            return;
        }

        // The force has a length of at most 1, so a full force moves at m_walkSpeed units a second.
        Vector3 velocity = m_character.SteeringController.SteeringForce * m_character.m_walkSpeed;
        m_character.Move(velocity * Time.deltaTime);
        FaceDirectionOfTravel(velocity);
    }

    private void FaceDirectionOfTravel(Vector3 velocity)
    {
        float ax = Mathf.Abs(velocity.x);
        float ay = Mathf.Abs(velocity.y);
        if (ax < 0.001f && ay < 0.001f)
        {
            return;
        }

        // Up the screen is away from the camera, so the back is shown.
        Character.DirectionType direction;
        if (ax >= ay)
        {
            direction = (velocity.x > 0.0f) ? Character.DirectionType.Right : Character.DirectionType.Left;
        }
        else
        {
            direction = (velocity.y > 0.0f) ? Character.DirectionType.Back : Character.DirectionType.Front;
        }

        // Near a diagonal the facing is kept, so it does not flicker between two sprites.
        if (m_direction != Character.DirectionType.None && direction != m_direction && Mathf.Abs(ax - ay) < 0.2f * Mathf.Max(ax, ay))
        {
            return;
        }

        if (direction != m_direction)
        {
            m_direction = direction;
            m_character.ChangeDirection(direction);
            m_character.ChangeMotion(Character.MotionType.Walk);
        }
    }
}
