/*
 * Shows the current location's eight trophies on a grid shelf, using frame 0 for locked trophies
 * and each trophy's own frame for unlocked ones. While the pointer is over a trophy, the dialog
 * shows that trophy's title and description. ShowWindow builds the icon objects once from the
 * m_icon template. On every show it then reassigns trophy types and frames from TrophyManager's
 * saved state and plays a scale-in tween. Update picks under the mouse each frame, exiting the old
 * trophy before entering the new one, and the continue button closes the window.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TrophyShelfDialog : Window
{
	public AudioClip m_trophyMouseOverAudioClip;
	
	public PackedSprite m_icon;
	
	public float m_shelfWidth = 200.0f;
	public float m_shelfHeight = 200.0f;
	
	public UIButton m_continueButton;
	
	public int m_numRows;
	public int m_numColumns;
	public Vector3 m_trophyOffset;
	
	public BMTextMesh m_trophyNameLabel;
	public BMTextMesh m_trophyDescriptionLabel;
		
	/// <summary>
	/// Guards CreateTrophies, which destroys the icon template after cloning it, so a second build
	/// would have nothing to clone.
	/// </summary>
	private bool m_createdTrophies = false;
	
	/// <summary>
	/// Pairs a spawned icon sprite with the trophy it currently stands for; SetupTrophies rewrites
	/// the type on every show.
	/// </summary>
	private class Trophy
	{
		public PackedSprite m_sprite;
		public TrophyManager.TrophyType m_trophyType;
	
		public Trophy() {}
		~Trophy()
		{
			m_sprite = null;
		}
	}
	
	private List<Trophy> m_trophies;
	private Trophy m_mouseOverTrophy = null;
	private bool m_leftMouseDown = false;
		
	public override void Awake()
	{
		base.Awake();
		
		m_icon.gameObject.SetActiveRecursively(false);
		
		m_continueButton.SetInputDelegate(ButtonInputDelegate);
		
		m_createdTrophies = false;
		
		m_mouseOverTrophy = null;
		m_leftMouseDown = false;
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		
		m_trophyMouseOverAudioClip = null;
		
		m_icon = null;
		m_continueButton = null;
		m_trophyNameLabel = null;
		m_trophyDescriptionLabel = null;
		m_trophies = null;
		m_mouseOverTrophy = null;
	}

	/// <summary>
	/// Ignores every event except a tap on the continue button; a tap plays the click and closes
	/// the window.
	/// </summary>
	private void ButtonInputDelegate(ref POINTER_INFO pointerInfo)
	{
		if (pointerInfo.evt != POINTER_INFO.INPUT_EVENT.TAP || pointerInfo.targetObj != m_continueButton)
		{
			return ;
		}
		
		AudioManager.Instance.PlayDefaultButtonClick();

		CloseWindow();
	}
	
	public override void ShowWindow(bool modal = false)
	{
		InterfaceManager.Instance.AddGameObject(gameObject);
		
		// Creation must come first, because SetupTrophies iterates m_trophies, which
		// CreateTrophies allocates on the first show.
		CreateTrophies();
		SetupTrophies();
		
		base.ShowWindow(modal);
		
		// Transition in.
		DefaultShowWindowTransition();

		float delay = 0.25f;
		// Each icon starts at zero scale and springs to full size over half a second after the
		// same 0.25 s delay, so all icons grow together.
		foreach (Trophy trophy in m_trophies)
		{
			trophy.m_sprite.gameObject.transform.localScale = Vector3.zero;
			iTween.ScaleTo(trophy.m_sprite.gameObject, iTween.Hash( "delay", delay, "x", 1.0f, "y", 1.0f, "z", 1.0f, "time", 0.5f, "easetype", iTween.EaseType.spring));
		}
		
		// Resets hover and button state and hides the labels, since a trophy may still have been
		// hovered when the dialog last closed.
		m_mouseOverTrophy = null;
		m_leftMouseDown = false;
		
		m_trophyNameLabel.gameObject.SetActiveRecursively(false);
		m_trophyDescriptionLabel.gameObject.SetActiveRecursively(false);
	}
	
	public override void CloseWindow()
	{
		base.CloseWindow();

		// Transition out.
		DefaultCloseWindowTransition();
	}
	
	private void CreateTrophies()
	{
		if (m_createdTrophies == true)
		{
			return;
		}
		
		m_createdTrophies = true;
	
		m_trophies = new List<Trophy>();
		
		// Places the first and last column on the shelf edges. With a width of 200 and 4 columns,
		// the step is 200/3 ≈ 66.7, giving x values of -100, -33.3, 33.3 and 100 before
		// m_trophyOffset is added. Rows work the same way with the height, going down from
		// +height/2.
		float shelfXStep = m_shelfWidth / (m_numColumns - 1);
		float shelfYStep = m_shelfHeight / (m_numRows - 1);

		TrophyManager.TrophyType firstTrophyType = TrophyManager.TrophyType.Trophy01_Location01_Earnings;
		switch (Game.CurrentLocation)
		{
			case Global.LocationType.Location1:
			default:
				firstTrophyType = TrophyManager.TrophyType.Trophy01_Location01_Earnings;
				break;
				
			case Global.LocationType.Location2:
				firstTrophyType = TrophyManager.TrophyType.Trophy09_Location02_Earnings;
				break;
				
			case Global.LocationType.Location3:
				firstTrophyType = TrophyManager.TrophyType.Trophy17_Location03_Service;
				break;
		}
		
		// Each location owns eight consecutive enum values, so the last one is the first plus
		// seven.
		TrophyManager.TrophyType lastTrophyType = firstTrophyType + 7;
		
		TrophyManager.TrophyType trophyType = firstTrophyType;

		// Fills the grid row by row and stops after the eighth trophy even if cells remain; a grid
		// with fewer than eight cells shows fewer trophies.
		for (int row = 0; row < m_numRows; ++row)
		{
			for (int col = 0; col < m_numColumns; ++col)
			{				
				Trophy trophy = new Trophy();
				
				GameObject iconObject = (GameObject)Instantiate(m_icon.gameObject);
				trophy.m_sprite = iconObject.GetComponent<PackedSprite>();
				iconObject.SetActiveRecursively(true);
				iconObject.transform.parent = transform;
				
				iconObject.transform.localPosition = new Vector3(-(m_shelfWidth / 2.0f) + (shelfXStep * col), (m_shelfHeight / 2.0f) - (shelfYStep * row), 0.0f) + m_trophyOffset;
				
				trophy.m_trophyType = trophyType;
				
				m_trophies.Add(trophy);
				
				trophyType++;
				if (trophyType > lastTrophyType)
				{
					break;
				}
			}
			
			if (trophyType > lastTrophyType)
			{
				break;
			}
		}
		
		// Lets remove the prefab from hierarchy.
		Destroy(m_icon.gameObject);
	}
	
	/// <summary>
	/// Maps the existing icons to the current location's trophies in order. Frame (int)type + 1 is
	/// the unlocked art for that trophy and frame 0 is the locked art; each is paused so the icon
	/// stays still.
	/// </summary>
	private void SetupTrophies()
	{
		TrophyManager.TrophyType firstTrophyType = TrophyManager.TrophyType.Trophy01_Location01_Earnings;
		switch (Game.CurrentLocation)
		{
			case Global.LocationType.Location1:
			default:
				firstTrophyType = TrophyManager.TrophyType.Trophy01_Location01_Earnings;
				break;
				
			case Global.LocationType.Location2:
				firstTrophyType = TrophyManager.TrophyType.Trophy09_Location02_Earnings;
				break;
				
			case Global.LocationType.Location3:
				firstTrophyType = TrophyManager.TrophyType.Trophy17_Location03_Service;
				break;
		}
		
		TrophyManager.TrophyType trophyType = firstTrophyType;
		
		foreach (Trophy trophy in m_trophies)
		{
			trophy.m_trophyType = trophyType;
			trophyType++;
			if (TrophyManager.Instance.IsTrophyUnlocked(trophy.m_trophyType))
			{
				trophy.m_sprite.PlayAnim(0, (int)trophy.m_trophyType + 1);
				trophy.m_sprite.PauseAnim();
			}
			else
			{
				trophy.m_sprite.PlayAnim(0, 0);
				trophy.m_sprite.PauseAnim();
			}
		}
	}
	
	public void Update()
	{
		// Requires the current screen to be a BaseGameScreen; otherwise the cast throws.
		BaseGameScreen currScreen = (BaseGameScreen)ScreenManager.Instance.CurrentScreen;
		
		Trophy hoveredTrophy = null;
		
		Vector3 mousePosition = Input.mousePosition;
		
		// The hovered trophy changes only while nothing is being dragged. A hit is ignored when
		// the pointer is over a UI control, and only the first hit returned is matched against the
		// icons.
		if (currScreen.DraggingObject == null)
		{
			RaycastHit[] hits = currScreen.Pick(Game.Instance.GUICamera, mousePosition, 32768);
			if (hits.Length > 0 && UIManager.instance.MouseOverUIControl == false)
			{
				GameObject hitGameObject = hits[0].transform.gameObject;
				foreach (Trophy trophy in m_trophies)
				{
					if (trophy.m_sprite.gameObject == hitGameObject)
					{
						hoveredTrophy = trophy;
						break;
					}
				}
			}
			
			if (m_mouseOverTrophy != hoveredTrophy)
			{
				// Execute the 'onmouseexit' command before saving the new ui item.
				if (m_mouseOverTrophy != null)
				{
					MouseExitTrophy(m_mouseOverTrophy);
					m_mouseOverTrophy = null;
				}
	
				// Save the new ui item.
				m_mouseOverTrophy = hoveredTrophy;
				
				if (m_mouseOverTrophy != null)
				{
					MouseEnterTrophy(m_mouseOverTrophy);
				}
			}
		}
		
		// MouseMoved, MousePressed and MouseReleased are empty hooks. The m_leftMouseDown flag
		// makes press and release alternate, so each press is reported once.
		MouseMoved();
		
		// Handle mouse button presses.
		if (m_leftMouseDown == false && Input.GetMouseButtonDown(0))
		{
			// Input Left Button Press. 
			m_leftMouseDown = true;
			
			MousePressed(0);
		}
		else if(m_leftMouseDown == true && Input.GetMouseButtonUp(0))
		{
			// Input Left Button Release.
			m_leftMouseDown = false;
			
			MouseReleased(0);
		}
	}
	
	/// <summary>
	/// Grows the icon to 1.2 in x and y over 0.1 s, shows both labels filled with the trophy's
	/// localized title and description, and plays the hover sound.
	/// </summary>
	private void MouseEnterTrophy(Trophy trophy)
	{
		TrophyManager.TrophyType trophyType = trophy.m_trophyType;
		
		iTween.ScaleTo(trophy.m_sprite.gameObject, iTween.Hash( "x", 1.2f, "y", 1.2f, "z", 1.0f, "time", 0.1f, "easetype", iTween.EaseType.linear));
		
		m_trophyNameLabel.gameObject.SetActiveRecursively(true);
		m_trophyDescriptionLabel.gameObject.SetActiveRecursively(true);
		
		m_trophyNameLabel.Text = TextManager.Instance.GetText(TrophyManager.Instance.m_trophyInfo[(int)trophyType].m_titleString);
		m_trophyDescriptionLabel.Text = TextManager.Instance.GetText(TrophyManager.Instance.m_trophyInfo[(int)trophyType].m_descriptionString);
		
		AudioManager.Instance.Play(m_trophyMouseOverAudioClip, transform);
	}
	
	/// <summary>
	/// Reverses MouseEnterTrophy: scales the icon back to 1 and hides both labels.
	/// </summary>
	private void MouseExitTrophy(Trophy trophy)
	{	
		iTween.ScaleTo(trophy.m_sprite.gameObject, iTween.Hash( "x", 1.0f, "y", 1.0f, "z", 1.0f, "time", 0.1f, "easetype", iTween.EaseType.linear));
		
		m_trophyNameLabel.gameObject.SetActiveRecursively(false);
		m_trophyDescriptionLabel.gameObject.SetActiveRecursively(false);
	}

	public void MouseMoved()
	{
	}
	
	public void MousePressed(int button)
	{
	}
	
	public void MouseReleased(int button)
	{
	}
}
