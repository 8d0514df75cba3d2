using UnityEngine;

/// <summary>
/// The customer occupies its spot at a station, sitting or standing as the station says, and waits
/// there with draining patience: it can be dragged to another station or have the clerk queued for
/// its service, and walks out costing a life when its hearts run out.
/// </summary>
public class CustomerBrainState_AtStation : CustomerBrainState
{
    private Station m_station;
    private Station.Location m_location;

    public CustomerBrainState_AtStation(string name, BrainController brainController) : base(name, brainController) { }

    ~CustomerBrainState_AtStation()
    {
        m_station = null;
    }

    public override void Enter(object param1, object param2)
    {
        m_station = (Station)param1;

        if (m_character.SteeringController.FollowRoute.IsOn)
        {
            m_character.StopMoveTo();
        }

        m_station.AddReservation(m_customer);
        m_station.AddOccupant(m_customer);

        TakeReservedLocation();

        m_character.IdleActionsEnabled = m_station.IdleActionsEnabled;
        if (m_station.ShouldStandAtStation)
        {
            m_character.MotionController.ChangeState("Idle", m_station.m_standIdleDirection, m_station.m_standIdleMotion);
        }
        else
        {
            m_character.MotionController.ChangeState("SitDown", m_station.m_sitDownDirection, m_station.m_sitDownMotion);
        }

        m_customer.JustArrivedAtStation(m_station);

        if (m_customer.PatienceController != null)
        {
            m_customer.PatienceController.Show(m_station.m_patienceHeartsPosition);
        }
    }

    public override void Exit()
    {
        if (m_customer.PatienceController != null)
        {
            m_customer.PatienceController.Hide();
        }
        m_customer.IsHighlightable = false;
    }

    /// <summary>
    /// Places the customer on its reserved spot. Reservations shift down when an earlier one is given
    /// up (Station.RemoveReservation), so the customers behind move up.
    /// </summary>
    private void TakeReservedLocation()
    {
        m_location = m_station.GetReservedLocation(m_customer);
        if (m_location != null)
        {
            m_customer.transform.position = m_station.TransformPointNoScale(m_location.Position);
        }
    }

    public override void Update()
    {
        if (m_station.GetReservedLocation(m_customer) != m_location)
        {
            TakeReservedLocation();
        }

        // Only a waiting customer can run out of patience; one being served has both flags off.
        if (m_customer.PatienceController != null &&
            m_customer.PatienceController.HeartsRemaining <= 0 &&
            (m_customer.WaitingForServiceAtStation || m_customer.WaitingToMoveToAnotherStation))
        {
            GameMode gameMode = ScreenManager.Instance.CurrentScreen.GameMode;
            if (gameMode != null)
            {
                gameMode.LoseLife(m_customer.gameObject);
            }
            CharacterManager.Player.CustomerMaxPatienceStreak = 0;
            m_character.BrainController.ChangeState("LeaveAgency", m_station);
        }
    }

    public override bool MousePressed(int button, Vector3 hitPositionOnObject)
    {
        m_station.MousePressedOnCustomerAtThisStation(m_customer, button);
        if (m_customer.GameModeCustomer != null)
        {
            m_customer.GameModeCustomer.MousePressedOnCustomerAtStation(m_station, button);
        }

        if (button != 0)
        {
            return false;
        }

        // A customer that wants a service elsewhere is picked up; one waiting here queues the clerk.
        if (m_customer.WaitingToMoveToAnotherStation)
        {
            m_character.BrainController.ChangeState("BeingDragged", m_station, hitPositionOnObject);
            return true;
        }
        if (m_customer.WaitingForServiceAtStation)
        {
            Player player = CharacterManager.Player;
            if (m_station.CanPerformServiceOnCustomerAtStation(player))
            {
                player.PerformServiceOnCustomerAtStation(m_station);
                return true;
            }
        }
        return false;
    }
}
