/*
 * Customer state that walks a character out of the agency. On entry it frees the given station,
 * sends the customer to a random spawn end node, forces Idle motion and hides any balloon. A float
 * second parameter schedules a one-shot Cheer animation, counted down in Update. Once the move
 * target is reached, the character is removed through CharacterManager.
 */
using UnityEngine;

public class CustomerBrainState_LeaveAgency : CustomerBrainState
{
    public CustomerBrainState_LeaveAgency(string name, BrainController brainController) : base(name, brainController) { }
    bool    m_shouldCheer           = false;
    float   m_cheerDelay            = 0.0f;

    public override void Enter(object stationParam, object cheerDelayParam)  
    {
        Station station = (Station)stationParam;

        // A null station is allowed, and then nothing is released.
        if (station != null)
        {
            station.RemoveOccupant(m_character);
            station.RemoveReservation(m_character);
        }

        PathNode node = m_customer.Path.GetRandomSpawnEndNode();
        m_customer.MoveTo( node.transform.position );

        m_customer.MotionController.ForceChangeState("Idle");

        if( m_customer.BalloonController != null )
        {
            m_customer.BalloonController.HideBalloon();
        }

        m_shouldCheer = false;
        m_cheerDelay  = 0.0f;
        // For example, 1.5f plays Cheer about 1.5 seconds after entry; any non-float value means
        // no cheer.
        if( cheerDelayParam != null && cheerDelayParam is float )
        {
            m_shouldCheer = true;
            m_cheerDelay  = (float)cheerDelayParam;
        }
    }

    public override void Exit()             
    {
    }


    public override void Update()           
    {
        if( m_shouldCheer )
        {
            m_cheerDelay -= Time.deltaTime;
            if( m_cheerDelay <= 0.0f )
            {
                m_shouldCheer = false;
                m_customer.MotionController.ChangeState( "Cheer" );
            }
        }

        // This check runs every frame apart from the cheer timer, so removal can come before a
        // pending cheer.
        if ( m_character.ArrivedAtMoveToLocation() )
        {
            CharacterManager.Instance.RemoveCharacter( m_character );
        }
    }
}
