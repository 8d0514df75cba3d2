using UnityEngine;

/// <summary>
/// A new customer appears at a spawn point of the customer path, picks the services it wants, and
/// heads for the closest free spot at a waiting station (or walks off when there is none).
/// </summary>
public class CustomerBrainState_EnterAgency : CustomerBrainState
{
    public CustomerBrainState_EnterAgency(string name, BrainController brainController) : base(name, brainController) { }

    public override void Enter(object param1, object param2)
    {
        if (m_customer.Path != null)
        {
            PathNode startNode = m_customer.Path.GetRandomSpawnStartNode();
            m_customer.transform.position = startNode.Position;
        }

        m_customer.IsHighlightable = false;
        m_customer.WaitingForServiceAtStation = false;
        m_customer.WaitingToMoveToAnotherStation = false;

        // The chain of services is rolled from the waiting area onward.
        m_customer.ChooseWhichServicesToHave(Station.StationType.Waiting);
    }

    public override void Exit()
    {
    }

    public override void Update()
    {
        Station waitingStation = StationManager.Instance.FindClosestAvailableStationOfTypeForCharacter(Station.StationType.Waiting, m_customer);
        if (waitingStation != null && waitingStation.AddReservation(m_customer))
        {
            m_character.BrainController.ChangeState("MoveToStation", waitingStation);
        }
        else
        {
            // The waiting area filled up since the spawn; the customer walks on past.
            m_character.BrainController.ChangeState("LeaveAgency", null);
        }
    }
}
