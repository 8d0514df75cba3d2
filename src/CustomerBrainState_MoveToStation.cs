using UnityEngine;

/// <summary>
/// Walks the customer along its path to its spot at the station given as param1, reserving it
/// first, and hands over to AtStation on arrival.
/// </summary>
public class CustomerBrainState_MoveToStation : CustomerBrainState
{
    private Station m_station;
    private Station.StationType m_stationType;
    private bool    m_arrived;

    public CustomerBrainState_MoveToStation(string name, BrainController brainController) : base(name, brainController) { }

    ~CustomerBrainState_MoveToStation()
    {
        m_station = null;
    }

    public override void Enter(object param1, object param2)
    {
        Station station = (Station)param1;
        m_stationType = station.Type;
        m_station = null;
        m_arrived = false;

        m_customer.IsHighlightable = false;
        if (m_customer.PatienceController != null)
        {
            m_customer.PatienceController.Hide();
        }
        m_character.MotionController.ChangeState("Idle");

        // A full station leaves m_station null, and Update keeps looking for one of its type.
        if (station.AddReservation(m_customer))
        {
            StartMovingTo(station);
        }
    }

    public override void Exit()
    {
        // Interrupted on the way: the spot is given back.
        if (!m_arrived && m_station != null)
        {
            m_station.RemoveReservation(m_customer);
        }
        m_station = null;
    }

    public override void Update()
    {
        if (m_station == null)
        {
            Station station = StationManager.Instance.FindClosestAvailableStationOfTypeForCharacter(m_stationType, m_customer);
            if (station != null && station.AddReservation(m_customer))
            {
                StartMovingTo(station);
            }
            return;
        }

        if (m_character.ArrivedAtMoveToLocation())
        {
            m_arrived = true;
            m_character.BrainController.ChangeState("AtStation", m_station);
        }
    }

    private void StartMovingTo(Station station)
    {
        m_station = station;
        Station.Location location = station.GetReservedLocation(m_customer);
        Vector3 target = (location != null) ? station.TransformPointNoScale(location.Position) : station.Position;
        if (!m_customer.MoveTo(target))
        {
            // No route: the customer is placed on its spot so it can still be served.
            m_customer.transform.position = target;
        }
    }
}
