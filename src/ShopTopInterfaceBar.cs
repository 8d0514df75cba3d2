/*
 * Shows the money available for the current location and an appeal progress bar, and handles taps
 * on its menu and play buttons. Awake reads the badge's render-queue value and fills both displays
 * from the current player profile. It then hooks up the buttons, registers the bar with the
 * interface manager and pushes focus to it. AddToAppeal adds earned appeal to the location data
 * and refreshes the bar. For a positive amount it also sends a particle trail to the badge, along
 * with a glint and a delayed sound.
 */
using UnityEngine;

public class ShopTopInterfaceBar : Window
{
	public GameObject   m_addAppealTrailPrefab;
	public GameObject   m_progressBarGlintPrefab;			
	public UIButton     m_menuButton;
	public UIButton     m_playButton;
	public ShopMainMenu m_shopMainMenu;
	public BMTextMesh   m_moneyAvailableLabel;
	public ProgressBarAdvanced m_appealProgressBar;
	public PackedSprite m_appealProgressBarBadge;
	public AudioClip    m_glintAudioClip;
	/// <summary>
	/// Cached in Awake and passed, minus one, to the glint particle system.
	/// </summary>
	int m_badgeRenderQueueValue;

	override public void Awake()
	{
		base.Awake();
		
		// Requires a RenderQueue component on the badge's object; without one, rq is null and the
		// next line fails.
		RenderQueue rq = m_appealProgressBarBadge.gameObject.GetComponent<RenderQueue>();
		m_badgeRenderQueueValue = rq.GetRenderQueueValue();
		
		m_appealProgressBar.SetValue(RankManager.GetAppealProgress(), 0, true);

		ProfileManager.PlayerProfile playerProfile = ProfileManager.Instance.CurrentPlayerProfile;

		SetMoneyAvailableLabel(playerProfile.GetMoneyAvailable(Game.CurrentLocation));

		m_menuButton.SetInputDelegate(ButtonInputDelegate);
		m_playButton.SetInputDelegate(ButtonInputDelegate);

		InterfaceManager.Instance.AddGameObject(this.gameObject);
		InterfaceManager.Instance.PushFocus(this.gameObject);
	}

	override public void OnDestroy()
	{
		base.OnDestroy();

		m_addAppealTrailPrefab     = null;
		m_progressBarGlintPrefab   = null;
		m_menuButton               = null;
		m_playButton               = null;

		m_shopMainMenu             = null;

		m_moneyAvailableLabel      = null;

		m_appealProgressBar        = null;
		m_appealProgressBarBadge   = null;

		m_glintAudioClip           = null;
	}

	public void Update()
	{
	}

	void ButtonInputDelegate(ref POINTER_INFO pointerInfo)
	{
		// Only taps are handled. Both buttons share this delegate and are told apart by target;
		// play loads the world map screen.
		if (pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			if (pointerInfo.targetObj == m_menuButton)
			{
				AudioManager.Instance.PlayDefaultButtonClick();
				m_shopMainMenu.ShowWindow(true);
			}
			else if (pointerInfo.targetObj == m_playButton)
			{
				AudioManager.Instance.PlayDefaultButtonClick();
				ScreenManager.Instance.LoadAndChangeScreen(ScreenManager.ScreenType.WorldMap, false);
			}
		}
	}

	public void SetMoneyAvailableLabel(int moneyAvailable)
	{
		m_moneyAvailableLabel.Text = Global.ToMoneyString(moneyAvailable);

		// Pops the label to 1.25 over 0.15 seconds, then back to 1 over 0.25 seconds. The second
		// tween is delayed 0.15 seconds so it starts as the first ends, 0.4 seconds in all.
		iTween.ScaleTo(m_moneyAvailableLabel.gameObject, iTween.Hash("x",1.25f, "y",1.25f, "z",1.0f, "time",0.15f, "easetype",iTween.EaseType.easeOutCubic));
		iTween.ScaleTo(m_moneyAvailableLabel.gameObject, iTween.Hash("x",1.0f,  "y",1.0f,  "z",1.0f, "time",0.25f, "easetype",iTween.EaseType.easeInCubic, "delay",0.15f));
	}

	public void AddToAppeal(int appeal, GameObject fromGameObject)
	{
		// check on the location and award the appeal
		ProfileManager.PlayerProfile playerProfile = ProfileManager.Instance.CurrentPlayerProfile;

		ProfileManager.PlayerProfile.LocationData locationData = playerProfile.GetLocationData(Game.CurrentLocation);

		// Appeal is added only when location data exists, but the bar is refreshed either way.
		if (locationData != null)
		{
			locationData.m_appealEarned += appeal;
		}

		m_appealProgressBar.SetValue(RankManager.GetAppealProgress(), 0, false);

		// Zero or negative amounts change the total with no trail, glint or sound.
		if (appeal > 0)
		{
			// let's get the tweens and particle effects going
			Vector3 badgePosition = m_appealProgressBarBadge.transform.position;

			// Assumes the current screen is a BaseGameScreen; the as cast gives null otherwise.
			BaseGameScreen baseGameScreen = ((ScreenManager.Instance.CurrentScreen) as BaseGameScreen);
			// The trail, the glint system and PlayDelayed all take 2.5, so these three values need
			// to change together.
			baseGameScreen.AddParticleTrail(m_addAppealTrailPrefab, fromGameObject.transform.position, badgePosition, this.transform, 2.5f);

			ParticleSystemManager.Instance.StartSystem(m_progressBarGlintPrefab, badgePosition, Quaternion.identity, transform, 2.5f, 1.0f, m_badgeRenderQueueValue - 1);

			AudioManager.Instance.PlayDelayed(m_glintAudioClip, transform, 2.5f);
		}
	}
}
