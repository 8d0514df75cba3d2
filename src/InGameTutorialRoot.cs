/*
 * Holds scene references to the tutorial's start, end and skip dialogs and to fourteen step
 * groups, each an InGameTutorialGroup of info windows, arrows and buttons. It has no logic beyond
 * clearing these references in OnDestroy. InGameTopInterfaceBar reaches it through
 * InGameTutorialScreen to open the skip dialog.
 */
using UnityEngine;

/// <summary>
/// The in-game tutorial root.
/// </summary>
public class InGameTutorialRoot : Base 
{
    public InGameTutorialStartDialog m_startDialog = null;
    public InGameTutorialEndDialog m_endDialog = null;
    public InGameTutorialSkipDialog m_skipDialog = null;

    /// <summary>
    /// Steps 01 to 07 take customer 1 through station 1, then station 2, then the walk to the cash.
    /// Steps 08 to 14 repeat this for customer 2 and end with the customers ready to pay.
    /// </summary>
    public InGameTutorialGroup m_step01_dragCustomer01ToStation01 = null;
    public InGameTutorialGroup m_step02_dropCustomer01InToStation01 = null;
    public InGameTutorialGroup m_step03_performServiceOnCustomer01InStation01 = null;

    public InGameTutorialGroup m_step04_dragCustomer01ToStation02 = null;
    public InGameTutorialGroup m_step05_dropCustomer01InToStation02 = null;
    public InGameTutorialGroup m_step06_performServiceOnCustomer01InStation02 = null;
    public InGameTutorialGroup m_step07_customer01WalkingToCash = null;

    public InGameTutorialGroup m_step08_dragCustomer02ToStation01 = null;
    public InGameTutorialGroup m_step09_dropCustomer02InToStation01 = null;
    public InGameTutorialGroup m_step10_performServiceOnCustomer02InStation01 = null;

    public InGameTutorialGroup m_step11_dragCustomer02ToStation02 = null;
    public InGameTutorialGroup m_step12_dropCustomer02InToStation02 = null;
    public InGameTutorialGroup m_step13_performServiceOnCustomer02InStation02 = null;
    public InGameTutorialGroup m_step14_customersReadyToPay = null;

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    public override void OnDestroy()
    {
        // Clears every reference after the base class cleanup.
        base.OnDestroy();

        m_startDialog = null;
        m_endDialog = null;
        m_skipDialog = null;

        m_step01_dragCustomer01ToStation01 = null;
        m_step02_dropCustomer01InToStation01 = null;
        m_step03_performServiceOnCustomer01InStation01 = null;
        m_step04_dragCustomer01ToStation02 = null;
        m_step05_dropCustomer01InToStation02 = null;

        m_step06_performServiceOnCustomer01InStation02 = null;
        m_step07_customer01WalkingToCash = null;
        m_step08_dragCustomer02ToStation01 = null;
        m_step09_dropCustomer02InToStation01 = null;
        m_step10_performServiceOnCustomer02InStation01 = null;

        m_step11_dragCustomer02ToStation02 = null;
        m_step12_dropCustomer02InToStation02 = null;
        m_step13_performServiceOnCustomer02InStation02 = null;
        m_step14_customersReadyToPay = null;
    }
}
