/*
 * Base for customer brain states; the constructor casts the controller's character to Customer
 * once for all subclasses.
 */
using UnityEngine;

public abstract class CustomerBrainState : BrainState
{
    public CustomerBrainState(string name, BrainController brainController)
    : base(name, brainController)
    {
        m_customer = (Customer)brainController.Character;
    }

    ~CustomerBrainState()
    {
        m_customer = null;
    }
    protected Customer m_customer;
}
