/*
 * Shows a sequence of gesture controls in a window placed above a customer and reports a Neutral
 * result to the station once they are done. ShowMicroGame positions the window, hides every
 * control and shows the first. Update advances through m_gestureControls in array order as each
 * reports IsComplete, and CloseMicroGame moves to Closing after the last one or when the customer
 * leaves the station. In Closing, Update tells the station the result, closes the window and
 * clears the station and customer.
 */
using UnityEngine;


public class MicroGameGestureWindow : BaseMicroGame
{
    public GestureControl[] m_gestureControls;
    public BaseMicroGame.MicroGameType m_microGameType;

    /// <summary>
    /// Update runs the game in PlayingGame, finishes once in Closing, and does nothing in Closed.
    /// </summary>
    private enum State
    {
        PlayingGame,
        Closing,
        Closed
    }

    private Station m_station;
    private Customer m_customer;
    private float m_timer;
    private State m_state;
    private GestureControl m_currentGesture;
    /// <summary>
    /// -1 means no gesture is showing; otherwise it indexes m_gestureControls.
    /// </summary>
    private int m_currentGestureNumber = -1;

    public override void Awake()
    {
        base.Awake();

        ProfileManager.PlayerProfile playerProfile = ProfileManager.Instance.CurrentPlayerProfile;
        if (playerProfile.GetHasSeenTutorial(Global.TutorialType.MicroGameGestureWindow) == false)
        {
            m_tutorialActive = true;
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        m_gestureControls = null;
        m_station = null;
        m_customer = null;
        m_currentGesture = null;
    }

    public override void ShowMicroGame(Station station, Customer customer)
    {
        m_station = station;
        m_customer = customer;
    
        m_timer = 0.0f;
        m_state = State.PlayingGame;
       
        Camera inGameCamera = Game.Instance.GameCamera;
        Vector3 vp = inGameCamera.WorldToViewportPoint(customer.transform.position);
        // Maps viewport coordinates (0 to 1) to a 1024 by 768 space centred on zero, then lifts
        // the result 80 units: e.g. viewport (0.5, 0.75) becomes (0, 272).
        vp.x = (1024 * vp.x) - 512;
        vp.y = (768 * vp.y) - 384;
        vp.z = 0;
        vp.y += 80;
        
        transform.position = vp;
            
        ShowWindow(false);

        foreach( GestureControl gestureControl in m_gestureControls )
        {
            gestureControl.gameObject.SetActiveRecursively (false);
        }
        
        // With an empty array no gesture is shown, so only the customer leaving the station closes
        // the game.
        m_currentGestureNumber = -1;
        m_currentGesture = null;
        // Setup ordered
        if( m_gestureControls.Length > 0 )
        {
            m_currentGestureNumber = 0;
            m_currentGesture = m_gestureControls[m_currentGestureNumber];
            ShowGesture (m_currentGesture);
        }

        if (m_tutorialActive)
        {
            ShowTutorialWindow(m_tutorialInfoPanels[0]);
        }
        else
        {
            m_tutorialRoot.gameObject.SetActiveRecursively(false);            
        }

    }
    
    public virtual void CloseMicroGame()
    {
        // Finishing or leaving the game marks the tutorial as seen.
        if (m_tutorialActive && m_tutorialRoot != null)
        {
            ProfileManager.PlayerProfile playerProfile = ProfileManager.Instance.CurrentPlayerProfile;
            playerProfile.SetHasSeenTutorial(Global.TutorialType.MicroGameGestureWindow, true);
            
            m_tutorialRoot.gameObject.SetActiveRecursively(false);
            m_tutorialActive = false;
        }

        // With the timer at zero, the next Update's decrement makes it non-positive, so the result
        // is reported one frame later.
        m_timer = 0.0f;
        m_state = State.Closing;
    }
    
    public void ShowGesture(GestureControl gestureControl)
    {
        // Callers pass m_currentGesture, which is the object activated here.
        gestureControl.Restart();
        m_currentGesture.gameObject.SetActiveRecursively(true);
    }
    
    public void HideGesture(GestureControl gestureControl)
    {
        // Hides m_currentGesture rather than the argument, so Update calls this before clearing
        // that field.
        m_currentGesture.gameObject.SetActiveRecursively(false);    
    }
    
    public void Update()
    {
        switch (m_state)
        {
            case State.PlayingGame:

                // Ends the game early if the customer has moved to another station.
                if (m_customer != null && m_station != null && m_customer.CurrentStation != m_station)
                {
                    CloseMicroGame();
                }

                // Ordered
                if( m_currentGesture != null && m_currentGesture.IsComplete )
                {
                    HideGesture( m_currentGesture );
                    m_currentGesture = null;
                    // Advances while a later control exists; after the last one, the game closes.
                    if( m_gestureControls.Length - 1 > m_currentGestureNumber )
                    {
                        m_currentGestureNumber++;
                        m_currentGesture = m_gestureControls[m_currentGestureNumber];
                        ShowGesture( m_currentGesture );
                    }
                    else
                    {
                        CloseMicroGame();
                    }
                }
                break;

                
            case State.Closing:
                if ((m_timer -= Time.deltaTime) <= 0)
                {
                    m_state = State.Closed;
                    // Reports Neutral as the result of every finished gesture game.
                    m_station.FinishedMicroGameWithResult(Customer.EmotionType.Neutral);
                    CloseWindow();
                    WindowClosed();
                    // Cleared after reporting, so the early-exit check in PlayingGame has nothing
                    // to compare until the next ShowMicroGame.
                    m_customer = null;
                    m_station = null;
                }

                break;

            case State.Closed:
                break;
        }
    }
}
