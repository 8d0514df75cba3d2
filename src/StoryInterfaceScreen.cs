/*
 * Plays a story as a run of speech balloons shown one at a time. Awake hooks every button to one
 * input handler, hides all balloons, takes interface focus and shows the first balloon. A continue
 * tap shows the next balloon. On the last balloon, the tap shrinks it away and changes screen by
 * story type: intro goes to the agency map and outro to the frontend. The skip button opens the
 * skip dialog held by the StoryRoot of the current StoryScreen.
 */
using UnityEngine;

public class StoryInterfaceScreen : Base
{
	[System.Serializable]
	public class Balloon
	{
		public UIButton m_continueButton;
		public BMTextMesh m_label;
		public GameObject m_gameObject;

		~Balloon()
		{
			m_continueButton = null;
			m_label = null;
			m_gameObject = null;
		}
	}

	public UIButton m_skipButton;
	public Balloon[] m_balloons;	
	private Balloon m_currentBalloon;
	private int m_currentBalloonNumber;
	
	public override void Awake()
	{
		base.Awake();
		
		m_currentBalloon = null;
		m_currentBalloonNumber = -1;
		
		//SET DELEGATES
		if(m_skipButton != null){
			m_skipButton.SetInputDelegate(	ButtonInputDelegate );
		}
		foreach(Balloon balloon in m_balloons){
			if(balloon.m_continueButton != null){
				balloon.m_continueButton.SetInputDelegate(	ButtonInputDelegate );
			}
			// Continue buttons may be null, but every balloon needs a game object here.
			balloon.m_gameObject.gameObject.SetActiveRecursively(false);
		}
		
		InterfaceManager.Instance.AddGameObject(this.gameObject);
		InterfaceManager.Instance.PushFocus(this.gameObject);
		// This needs at least one balloon, since ShowBalloon indexes the array directly.
		ShowBalloon(0);
	}
	
	//--------------------------------------------------------------------------------------
	public override void OnDestroy()
	{
		base.OnDestroy();
		m_skipButton = null;
		m_balloons = null;
		m_currentBalloon = null;		
	}

	//--------------------------------------------------------------------------------------
	public override void Start()
	{
		base.Start();
	}
	
	//--------------------------------------------------------------------------------------
	private void ButtonInputDelegate( ref POINTER_INFO pointerInfo )
	{
		if( pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP ){
			if(pointerInfo.targetObj == m_skipButton){	
				AudioManager.Instance.PlayDefaultButtonClick();
				// The cast assumes this interface lives under a StoryScreen.
				StoryScreen storyScreen = (StoryScreen)ScreenManager.Instance.CurrentScreen;
				storyScreen.StoryRoot.m_skipStoryYesNoDialog.ShowWindow(true);									
			} else {
				foreach(Balloon balloon in m_balloons){
					if(pointerInfo.targetObj == balloon.m_continueButton){
						AudioManager.Instance.PlayDefaultButtonClick();
						// With 3 balloons, a tap while number 2 is shown ends the story, and any
						// earlier number advances by one.
						if(m_currentBalloonNumber >= m_balloons.Length-1){
							//disappear balloon
							iTween.Stop(m_currentBalloon.m_gameObject.gameObject);
							// Shrinks to zero over half a second, ignoring time scale so it still
							// plays while the game is paused.
							iTween.ScaleTo(m_currentBalloon.m_gameObject.gameObject, iTween.Hash(	"x", 0.0f, 
																									"y", 0.0f, 
																									"z", 0.0f, 
																									"time", 0.5f, 
																									"easetype", iTween.EaseType.easeOutQuint,
																									"ignoretimescale", true));
							

							// load the next screen
							if(Game.CurrentStoryType == Global.StoryType.Intro)
							{
								ProfileManager.PlayerProfile pp = ProfileManager.Instance.CurrentPlayerProfile;
								// The intro is flagged as seen before leaving for the agency map.
								pp.HasSeenIntroStory = true;
								ScreenManager.Instance.LoadAndChangeScreen(ScreenManager.ScreenType.AgencyMap, false);
							}
							else if(Game.CurrentStoryType == Global.StoryType.Outro)
							{
								ScreenManager.Instance.LoadAndChangeScreen(ScreenManager.ScreenType.Frontend, false);
							}
							
						} else {
							ShowBalloon(m_currentBalloonNumber + 1);	
						}
						// Stops after the balloon that owns the tapped button.
						break;
					}
				}
			}
		}
	}
	
	//--------------------------------------------------------------------------------------
	private void ShowBalloon(int balloonNumber)
	{
		// Hides the previous balloon so only one is visible at a time.
		if(m_currentBalloon != null){
			m_currentBalloon.m_gameObject.gameObject.SetActiveRecursively(false);
			m_currentBalloon = null;
		}
		
		m_currentBalloonNumber = balloonNumber;
		m_currentBalloon = m_balloons[m_currentBalloonNumber];
		m_currentBalloon.m_gameObject.gameObject.SetActiveRecursively(true);
		m_currentBalloon.m_gameObject.transform.localScale = m_defaultLocalScale;
		
		iTween.Stop(m_currentBalloon.m_gameObject.gameObject);
		iTween.PunchScale(m_currentBalloon.m_gameObject.gameObject, iTween.Hash(	"x", 0.1f,
																					"y", 0.1f,
																					"z", 0.1f,
																					"time", 1.0f,
																					"easetype", iTween.EaseType.easeInOutCubic));
		
		if(m_currentBalloon.m_label != null){			
			string textToShow = m_currentBalloon.m_label.Text;
			
			// The label text is written back with the name in place, so later showings find no
			// placeholder to replace.
			if(textToShow.Contains("<PLAYER>")){
				ProfileManager.PlayerProfile playerProfile = ProfileManager.Instance.CurrentPlayerProfile;
				
				textToShow = textToShow.Replace("<PLAYER>", playerProfile.Name);
				m_currentBalloon.m_label.Text = textToShow;
		
			}
		}
		
		// The last balloon can only be left through its continue button, so skip is hidden from
		// then on.
		if(balloonNumber >= m_balloons.Length-1 && m_skipButton!=null){
			m_skipButton.gameObject.SetActiveRecursively(false);
		}
	}
}
