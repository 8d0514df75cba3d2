/*
 * A credits window that scrolls a container upward after a delay and loops it back, closing when
 * the continue button is tapped. ShowWindow resets the position and delay each time it opens, and
 * Update moves the container every frame.
 */
using UnityEngine;

public class FrontendCreditsDialog : Window 
{
	public UIButton m_continueButton = null;
	public GameObject m_scrollContainer = null;

	public float m_defaultYPosition;
	public float m_startYPosition;
	public float m_endYPosition;
	public float m_scrollSpeed;
	public float m_scrollDelay;
	private float m_scrollDelayTimer = 0f;
	private Vector3 m_scrollContainerPosition;

	public override void Awake()
	{
		base.Awake();
		
		m_continueButton.SetInputDelegate(ButtonInputDelegate);
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		
		m_continueButton = null;
		m_scrollContainer = null;
	}

	public override void ShowWindow( bool modal )
	{
		base.ShowWindow( modal );
		
		// Each opening starts from m_defaultYPosition, while later wraps return to
		// m_startYPosition instead.
		m_scrollContainerPosition = new Vector3(0, m_defaultYPosition, 0);
		m_scrollContainer.transform.localPosition = m_scrollContainerPosition; 
		m_scrollDelayTimer = m_scrollDelay;
		
		DefaultShowWindowTransition();
	}
	
	public override void CloseWindow()
	{
		base.CloseWindow();
		
		DefaultCloseWindowTransition();
	}
	
	void ButtonInputDelegate (ref POINTER_INFO pointerInfo)
	{
		if (pointerInfo.evt == POINTER_INFO.INPUT_EVENT.TAP && pointerInfo.targetObj == m_continueButton)
		{
			AudioManager.Instance.PlayDefaultButtonClick();
			CloseWindow();
		}
	}
	
	public void Update()
	{
		// Until the delay runs out nothing moves; after that the timer stays at 0 and y grows by
		// speed times frame time, e.g. speed 30 at 60 fps adds 0.5 per frame.
		m_scrollDelayTimer -= Time.deltaTime;
		if( m_scrollDelayTimer <= 0 )
		{
			m_scrollDelayTimer = 0;
			m_scrollContainerPosition.y += m_scrollSpeed * Time.deltaTime;
		}
		// Passing m_endYPosition wraps the scroll back to m_startYPosition, so the credits loop.
		if( m_scrollContainerPosition.y > m_endYPosition )
		{
			m_scrollContainerPosition.y = m_startYPosition;
		}
		m_scrollContainer.transform.localPosition = m_scrollContainerPosition;
	}
};
