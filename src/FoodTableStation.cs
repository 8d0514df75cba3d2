/*
 * A table station that shows a satisfaction meter while customers occupy it and keeps seated
 * customers unhighlightable. The meter comes from the SatisfactionController property, which has
 * to be assigned before the first customer is added, since AddOccupant and RemoveOccupant use it
 * directly.
 */
using UnityEngine;


public class FoodTableStation : Station
{
	SatisfactionController m_satisfactionController;
	
	// Event handling

	public override void Awake()
	{
		base.Awake();

		m_stationType = StationType.FoodTable;
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		
		m_satisfactionController = null;
	}
	
	
	// Service support
	
	public override bool CanWaitAtStationBeforePerformingService( Character character ) 
	{
		return false;
	}
	
	public override void CustomerJustArrivedAtThisStation( Customer customer ) 
	{
		base.CustomerJustArrivedAtThisStation( customer );

		// A customer here cannot be highlighted on arrival, and the same is set again after each
		// completed service.
		customer.IsHighlightable = false;
	}
	
	public override void JustCompletedServiceOnCustomerThisStation( ServicesManager.ServiceType serviceType, Customer customer )
	{
		base.JustCompletedServiceOnCustomerThisStation( serviceType, customer );
		
		customer.IsHighlightable = false;
	}
	
	public void MouseEnter()
	{
	}

	public void MouseExit()
	{
	}
	
	public override bool AddOccupant( Character character )
	{
		if( !base.AddOccupant( character ))
		{
			return false;
		}
		
		// Only the first customer resets the meter to 0.5 and shows it; further customers leave
		// its value alone.
		if(character is Customer && m_customerOccupants.Count == 1 )
		{
			m_satisfactionController.SetSatisfaction(0.5f);
			m_satisfactionController.Show();
		}
		
		return true;
	}
	
	
	public override void RemoveOccupant(Character character)
	{
		base.RemoveOccupant(character);
		
		// The meter hides only once the last customer has left.
		if(character is Customer && m_customerOccupants.Count == 0)
		{
			m_satisfactionController.Hide();
		}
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
};
