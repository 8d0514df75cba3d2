using UnityEngine;

/// <summary>
/// Base for every micro-game window a station opens while it performs a service; it holds the
/// micro-game's tutorial windows.
/// </summary>
public abstract class BaseMicroGame : Window
{
	public enum MicroGameType
	{
		Flight,
		FlightMeal,
		Date,
		Passport,
		Hotel,
		Activities,
		Slush,
		SunTanTurn,
		Photograph,
		SightSeeing,
		Barista,
		Dance,
	}

	public Transform m_tutorialRoot;
	public InGameTutorialInfoWindow[] m_tutorialInfoPanels;

	protected bool m_tutorialActive = false;

	public override void OnDestroy()
	{
		base.OnDestroy();

		m_tutorialRoot = null;
		m_tutorialInfoPanels = null;
	}

	/// <summary>
	/// Opens the micro-game for the customer being served at the station; a station that makes
	/// an item passes no customer.
	/// </summary>
	public virtual void ShowMicroGame(Station station, Customer customer)
	{
		ShowWindow(false);
	}

	/// <summary>
	/// Shows one tutorial window; the other windows under the tutorial root keep their state.
	/// </summary>
	public void ShowTutorialWindow(InGameTutorialInfoWindow tutorialWindow)
	{
		if (m_tutorialRoot != null)
		{
			m_tutorialRoot.gameObject.active = true;
		}

		tutorialWindow.ShowWindow(false);
	}
}
