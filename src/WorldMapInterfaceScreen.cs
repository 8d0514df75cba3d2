/*
 * Top bar of the world map holding the back button, which plays the click sound and loads the
 * agency map screen on a tap.
 */
using UnityEngine;

public class WorldMapInterfaceScreen : Base 
{
	public UIButton m_backButton;
	public WorldMapLogBook m_worldMapLogBook;
	
	public override void Awake()
	{
		base.Awake();

		m_backButton.SetInputDelegate(ButtonInputDelegate);
		
		InterfaceManager.Instance.AddGameObject(gameObject);
		
		// Registered with the interface manager and given input focus as soon as it wakes, before
		// any Start runs.
		InterfaceManager.Instance.PushFocus(gameObject);
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		
		m_backButton = null;
		m_worldMapLogBook = null;
	}

	public override void Start ()
	{
		base.Start();
	}

    // Input Delegates
    //
    
    private void ButtonInputDelegate(ref POINTER_INFO pointerInfo)
    {
        if(pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            if(pointerInfo.targetObj == m_backButton)
            {
				AudioManager.Instance.PlayDefaultButtonClick();
					
      			ScreenManager.Instance.LoadAndChangeScreen(ScreenManager.ScreenType.AgencyMap);
            }
        }
    }
}
