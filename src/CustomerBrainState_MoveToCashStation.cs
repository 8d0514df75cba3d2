/*
 * Customer state that shows its service balloon until a cash station has room, then hands the
 * customer to MoveToStation. Enter keeps the station passed as param1 as the one the customer
 * currently holds. Each Update asks StationManager for the closest available cash station and
 * reserves it. When that reservation yields a location, Update releases the held station and
 * changes the brain state, passing the cash station along.
 */
using UnityEngine;

public class CustomerBrainState_MoveToCashStation : CustomerBrainState
{
    public CustomerBrainState_MoveToCashStation(string name, BrainController brainController) : base(name, brainController) { }

    ~CustomerBrainState_MoveToCashStation()
    {
        m_occupyingStation = null;
    }

    private enum SubState
    {
        WaitingForAvailableLocation
    }

    /// <summary>
    /// There is only one sub-state, so each Update just polls for a cash station.
    /// </summary>
    private SubState        m_subState;
    private Station         m_occupyingStation;

    public override void Enter(object param1, object param2)  
    {
        m_occupyingStation = (Station)param1;

        m_customer.BalloonController.ShowBalloon( m_customer.DesiredService, m_occupyingStation );
        if( m_customer.PatienceController != null )
        {
            m_customer.PatienceController.Hide();
        }

        m_subState = SubState.WaitingForAvailableLocation;
    }

    public override void Exit()             
    {
        m_occupyingStation = null;
    }

    public override void Update()           
    {
        switch (m_subState)
        {
            case SubState.WaitingForAvailableLocation:
                CashStation cashStation = (CashStation)StationManager.Instance.FindClosestAvailableStationOfTypeForCharacter( Station.StationType.Cash, m_customer );
                if( cashStation )
                {
                    cashStation.AddReservation( m_customer );
                    // With no reserved location, nothing changes here and the next frame polls
                    // again.
                    Station.Location reservedLocation = cashStation.GetReservedLocation( m_customer );
                    if( reservedLocation != null )
                    {
                        // param1 given to Enter must be a non-null Station, since it is
                        // dereferenced here.
                        m_occupyingStation.RemoveOccupant( m_character );
                        m_occupyingStation.RemoveReservation( m_character );

                        // Cleared so that Exit and the finalizer have no held station left.
                        m_occupyingStation = null;

                        m_character.MotionController.ChangeState( "Idle" );
                        // The old station is freed first, so MoveToStation starts with only the
                        // cash station reservation.
                        m_character.BrainController.ChangeState( "MoveToStation", cashStation );
                    }
                }
                break;
        }
    }
}
