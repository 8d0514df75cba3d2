/*
 * Yes/no prompt: each answer closes the dialog, then optionally opens a configured follow-up
 * window as modal and loads a configured screen, where ScreenType.None means no screen change.
 * Showing pauses game and audio, closing resumes them.
 */
using UnityEngine;

public class YesNoDialog : Window 
{	
	public UIButton m_yesButton;
	public UIButton m_noButton;
	
	public ScreenManager.ScreenType m_yesNextScreenType;
	public ScreenManager.ScreenType m_noNextScreenType;
	
	public Window m_yesNextWindow;
	public Window m_noNextWindow;
    
	
	public override void Awake()
	{
		base.Awake();
		
		m_yesButton.SetInputDelegate(ButtonInputDelegate);
		m_noButton.SetInputDelegate(ButtonInputDelegate);
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		
		m_yesButton = null;
		m_noButton = null;
		
		m_yesNextWindow = null;
		m_noNextWindow = null;
	}
    
	public override void ShowWindow(bool modal) 
	{
		base.ShowWindow(modal);
		
		DefaultShowWindowTransition();
		
		// Pausing comes after the transitions start; the slide uses ignoretimescale, so it still
		// plays while paused.
		Game.PauseGame();
        Game.PauseAudio();
	}
    
    
	public override void CloseWindow () 
	{
		base.CloseWindow();
			
		DefaultCloseWindowTransition();
			
		// Game and audio resume as soon as closing starts, not when the slide ends.
		Game.ResumeGame();
        Game.ResumeAudio();
	}
	

    // Input Delegates
    //
    
    private void ButtonInputDelegate(ref POINTER_INFO pointerInfo)
    {
        if(pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            if(pointerInfo.targetObj == m_yesButton)
            {
				AudioManager.Instance.PlayDefaultButtonClick();
					
				// Closing first pops this dialog's focus and darkness layer, before a follow-up
				// window pushes its own.
				CloseWindow();
					
				if(m_yesNextWindow != null)
				{
					m_yesNextWindow.ShowWindow(true);
				}
					
				if(m_yesNextScreenType != ScreenManager.ScreenType.None)
				{
					ScreenManager.Instance.LoadAndChangeScreen(m_yesNextScreenType);
				}
				
				// Yes on a story screen during the intro story records in the profile that the
				// intro has been seen; No never sets it.
				if(ScreenManager.Instance.CurrentScreen != null && (ScreenManager.Instance.CurrentScreen as StoryScreen) != null)
				{
					if(Game.CurrentStoryType == Global.StoryType.Intro)
					{
						ProfileManager.PlayerProfile playerProfile = ProfileManager.Instance.CurrentPlayerProfile;
						playerProfile.HasSeenIntroStory = true;
					}
				}
            }
            else if(pointerInfo.targetObj == m_noButton)
            {
				AudioManager.Instance.PlayDefaultButtonClick();
				
				CloseWindow();
					
				if(m_noNextWindow != null)
				{
					m_noNextWindow.ShowWindow(true);
				}
					
				if(m_noNextScreenType != ScreenManager.ScreenType.None)
				{
					ScreenManager.Instance.LoadAndChangeScreen(m_noNextScreenType);
				}
            }
        }
    }
}
