/*
 * Top bar of the travel map: a satisfaction progress bar set once at Start and two header panels
 * that alternate, one retracting upward while the other drops in with the destination's name.
 * Awake records the hidden and shown positions from panel 0, parks both panels hidden, and
 * registers the bar with InterfaceManager and gives it focus.
 */
using System;
using UnityEngine;


public class TravelMapTopInterfaceBar : Window
{
	public HeaderPanel[] m_headerPanels;
	public ProgressBarAdvanced m_satisfactionProgressBar;

	private HeaderPanel m_currentHeaderPanel;
	private Vector3 m_moveFromPanelPosition;
	private Vector3 m_moveToPanelPosition;

    #region Monobehaviour Functions

    public override void Awake()
    {
	    base.Awake();

	    // get panel position
	    m_moveFromPanelPosition = m_headerPanels[0].m_panel.transform.localPosition + new Vector3(0f, 60f, 0f);
	    m_moveToPanelPosition = m_headerPanels[0].m_panel.transform.localPosition + new Vector3(0f, 5f, 0f);

	    // set pos
	    foreach (HeaderPanel headerPanel in m_headerPanels)
	    {
		    headerPanel.m_panel.transform.localPosition = m_moveFromPanelPosition;
	    }
		
		// add gameobject and push focus
		InterfaceManager.Instance.AddGameObject(gameObject);
		InterfaceManager.Instance.PushFocus(gameObject);
    }


    public override void OnDestroy()
    {
        base.OnDestroy();

		m_headerPanels = null;
		m_satisfactionProgressBar = null;

		m_currentHeaderPanel = null;
    }

    public override void Start()
    {
        base.Start();

        m_satisfactionProgressBar.SetValue(RankManager.GetSatisfactionProgress(), 0, true);
    }

    #endregion


	#region Utility

	/// <summary>
	/// Like ShowFlightStatus, the first call picks panel 0 and later calls alternate between 0 and
	/// 1, so m_headerPanels needs at least two entries.
	/// </summary>
	public void ShowHeader(Global.FlightDestinationType flightDestinationType, bool snap)
	{
		// retract panel
		if (m_currentHeaderPanel != null)
		{
			iTween.MoveTo(m_currentHeaderPanel.m_panel.gameObject, iTween.Hash("x", m_moveFromPanelPosition.x, "y", m_moveFromPanelPosition.y, "z", m_moveFromPanelPosition.z, "time", 0.25f, "easetype", iTween.EaseType.easeInOutCubic, "islocal", true));
		}

		// swap panel
		if (m_currentHeaderPanel == m_headerPanels[0])
		{
			m_currentHeaderPanel = m_headerPanels[1];
		} else {
			m_currentHeaderPanel = m_headerPanels[0];
		}

		if (m_currentHeaderPanel != null)
		{
			// Builds the text key from the enum's value plus one, padded to two digits, e.g. value
			// 0 gives STR_DESTINATION_01 and value 11 gives STR_DESTINATION_12.
			m_currentHeaderPanel.m_label.Text = TextManager.Instance.GetText("STR_DESTINATION_" + ((int)flightDestinationType + 1).ToString("D2"));

			// show panel
			iTween.MoveTo(m_currentHeaderPanel.m_panel.gameObject, iTween.Hash("x", m_moveToPanelPosition.x, "y", m_moveToPanelPosition.y, "z", m_moveToPanelPosition.z, "time", 0.5f, "easetype", iTween.EaseType.spring, "islocal", true));
		}
	}

	#endregion


	#region Subclasses

	[Serializable]
	public class HeaderPanel
	{
		public GameObject m_panel;
		public BMTextMesh m_label;

		~HeaderPanel()
		{
			m_panel = null;
			m_label = null;
		}
	}

	#endregion
}
