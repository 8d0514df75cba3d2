using UnityEngine;

/// <summary>
/// We can alter server behaviors in different game 
/// modes by overriding the virtual functions below.
/// </summary>
public class GameModeCustomer : Base
{
    // Reference to our customer.
    protected Customer m_customer;

    /// <summary>
    /// Releases the reference to our customer.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();

        m_customer = null;
    }

    /// <summary>
    /// This virtual function is called when our customer is 
    /// just arrived at a station after walking to it.
    /// </summary>
    public virtual void JustArrivedAtStation(Station station)
    {
    }

    /// <summary>
    /// This virtual function is called when the mouse pressed
    /// on a customer that is waiting at a station. This only gets
    /// called when the customer is not moving and idle in its
    /// initial waiting position.
    /// </summary>
    public virtual void MousePressedOnCustomerAtStation(Station station, int button)
    {
    }

    /// <summary>
    /// This virtual function is called when the customer just finished getting 
    /// a service from the character at a station.
    /// </summary>
    public virtual void JustCompletedServiceAtStation(ServicesManager.ServiceType serviceType, Customer customer)
    {
    }

    /// <summary>
    /// This virtual function is called when the character is performing this service
    /// with the customer at a station. We must ask the game mode if the player can perform
    /// this service at this time. For example, during a tutorial section,
    /// we must disallow the character to perform a service at a certain time. 
    /// </summary>
    public virtual bool CanCharacterPerformThisServiceAtThisTime(Character characterPerformingService, ServicesManager.ServiceType serviceType, Station station)
    {
        // By default every service is allowed at any time. A game mode that needs to block one
        // overrides this and returns false.
        return true;
    }

    /// <summary>
    /// Property.
    /// </summary>
    public Customer Customer
    {
        get { return m_customer; }
        // No check is made on the value, so null can be assigned and stored.
        set { m_customer = value; }
    }
}
