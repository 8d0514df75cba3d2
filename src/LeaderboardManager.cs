using UnityEngine;

/// <summary>
/// Stand-in for the online leaderboard, which is not rebuilt here: it accepts the posts the game
/// makes and sends them nowhere.
/// </summary>
public class LeaderboardManager
{
	private static LeaderboardManager m_instance = null;
	public static LeaderboardManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new LeaderboardManager();
			}
			return m_instance;
		}
	}

	/// <summary>
	/// Posts a location's total money earned; accepted and dropped, as no leaderboard service exists.
	/// </summary>
	public void PostMoneyEarnedAtLocation(Global.LocationType locationType, int moneyEarned)
	{
	}
}
