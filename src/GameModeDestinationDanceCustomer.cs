/*
 * Adds dance-mode behaviour to a customer. Awake spawns a satisfaction meter from the dance game
 * mode's prefab as a child object. JustArrivedAtStation shows that meter once the customer reaches
 * a waiting station with no desired service, and Update checks the meter every frame. When
 * satisfaction reaches 1 or falls to 0, the customer is forced to leave and is counted on the top
 * interface bar as served or lost. The private State flag makes that exit happen only once, until
 * ObjectPoolReset clears it so the customer can be reused.
 */
using UnityEngine;

public class GameModeDestinationDanceCustomer : GameModeCustomer {

	private SatisfactionController m_satisfactionController;
	private GameModeDestinationDanceCustomer.State m_state = GameModeDestinationDanceCustomer.State.None;

	// Use this for initialization
	public override void Awake ()
	{
		base.Awake();

		// The cast fails if the current screen's mode is not GameModeDestinationDance. The meter
		// sits 20 units up and 20 along z from the customer, in local space.
		GameModeDestinationDance info = ((GameModeDestinationDance)ScreenManager.Instance.CurrentScreen.GameMode);
		
		GameObject go = (GameObject)Object.Instantiate(info.m_satisfactionControllerPrefab);
		go.transform.parent = this.transform;
		go.transform.localPosition = new Vector3(0.0F, 20.0F, 20.0F);
		
		m_satisfactionController = go.GetComponent<SatisfactionController>();

		m_state = GameModeDestinationDanceCustomer.State.None;
	}
	
	public override void OnDestroy ()
	{
		base.OnDestroy();
		
		m_satisfactionController = null;
	}

	public void Update()
	{
		// Leaving blocks further checks, so each customer is counted at most once per pooled use.
		// Satisfaction strictly between 0 and 1 changes nothing.
		if (m_state != GameModeDestinationDanceCustomer.State.Leaving)
		{
			if (m_customer.CurrentStation != null)
			{
				if (m_satisfactionController.Satisfaction >= 1.0F)
				{
					m_state = GameModeDestinationDanceCustomer.State.Leaving;
					m_customer.BrainController.ForceChangeState("LeaveAgency", m_customer.CurrentStation, 0.0F);
					m_satisfactionController.Hide();
					
					m_satisfactionController.GainSatisfaction(1, m_customer);
					((DestinationScreen)ScreenManager.Instance.CurrentScreen).DestinationRoot.m_destinationTopInterfaceBar.AddCustomerServed();
				}	
				else if (m_satisfactionController.Satisfaction <= 0.0F)
				{
					m_state = GameModeDestinationDanceCustomer.State.Leaving;
					m_customer.BrainController.ForceChangeState("LeaveAgency", m_customer.CurrentStation, null);
					m_satisfactionController.Hide();
					
					((DestinationScreen)ScreenManager.Instance.CurrentScreen).DestinationRoot.m_destinationTopInterfaceBar.AddCustomerLost(m_customer.gameObject);
				}	
			}
		}
	}
	
	public void ObjectPoolReset()
	{
		if (m_satisfactionController != null)
		{
			m_satisfactionController.ObjectPoolReset();
		    
		}
		
		m_state = GameModeDestinationDanceCustomer.State.None;
	}
	
	public override void JustArrivedAtStation (Station station)
	{
		if (m_customer.DesiredService == ServicesManager.ServiceType.None) 
		{
			if (station.Type == Station.StationType.Waiting)
			{
				if (m_customer.BalloonController != null)
				{
					m_customer.BalloonController.HideBalloon();
				}

				m_customer.WaitingToMoveToAnotherStation = false;
				m_customer.WaitingForServiceAtStation = false;
				
				if (m_satisfactionController != null)
				{
					m_satisfactionController.Show();
				}
			}
		}
	}
	
	public override void JustCompletedServiceAtStation(ServicesManager.ServiceType serviceType, Customer customer)
	{
		// do nothing
	}
	
	public SatisfactionController SatisfactionController
	{
		get 
		{
			return m_satisfactionController;
		}
		set 
		{
			m_satisfactionController = value;
		}
	}
	
	private enum State
	{
		None,
		Leaving
	}
}
