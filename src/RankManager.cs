/*
 * Works out how far the player is toward the next service rank at the current location, as a
 * fraction from 0 to 1 of appeal, satisfaction or excitement. The targets come from a static table
 * indexed by location and current rank. Each getter reads the current profile's rank and returns 1
 * once that rank is Rank5. Otherwise it divides the earned or given amount by the target for the
 * next rank and clamps the result.
 */
using UnityEngine;

public class RankManager {
	
	public enum ServiceRank
	{
		Rank1,
		Rank2,
		Rank3,
		Rank4,
		Rank5,
		/// <summary>
		/// Num counts the ranks; it is not a rank.
		/// </summary>
		Num,
	}
	
	public class RankRequirement
	{
		public int m_appeal;
		public int m_satisfaction;
		public int m_excitement;
		
		public RankRequirement(int appeal, int satisfaction, int excitement)
		{
			m_appeal = appeal;
			m_satisfaction = satisfaction;
			m_excitement = excitement;
		}
	}
	
	/// <summary>
	/// Rows are indexed by (int)Game.CurrentLocation, so only location values 0–2 have rows.
	/// Columns are indexed by the current rank: the Rank1 column, index 0, holds the target for
	/// reaching Rank2. Rank5 returns before any lookup, so the four columns are enough.
	/// </summary>
	private static RankRequirement[,] m_rankRequirements = new RankRequirement[,] 
	{
		{
			new RankRequirement(  2600,   12,  60), // Rank2
			new RankRequirement(  4400,   24, 100), // Rank3
			new RankRequirement(  7800,   38, 150), // Rank4
			new RankRequirement( 15000,   84, 300), // Rank5
		},
		{
			new RankRequirement(  4000,   16,  80), // Rank2
			new RankRequirement(  7500,   30, 140), // Rank3
			new RankRequirement(  9800,   44, 200), // Rank4
			new RankRequirement( 19500,  104, 400), // Rank5
		},
		{
			new RankRequirement(  5000,   20,  90), // Rank2
			new RankRequirement(  8200,   32, 170), // Rank3
			new RankRequirement( 13500,   48, 250), // Rank4
			new RankRequirement( 25000,  100, 600), // Rank5
		},
	};
	
	public static float GetProgress(float value, float maxValue, ServiceRank serviceRank)
	{
		// The top rank always shows as full, whatever the amount.
		if(serviceRank >= ServiceRank.Rank5)
		{
			return 1.0f;
		}
		
		// For example, 1300 of 2600 gives 0.5, and 3000 of 2600 is clamped to 1.
		float progress = value / maxValue;
		return Mathf.Clamp01(progress);
	}
	
	public static float GetAppealProgress()
	{
		ProfileManager.PlayerProfile l_playerProfile = ProfileManager.Instance.CurrentPlayerProfile;
		ProfileManager.PlayerProfile.LocationData l_locationData = l_playerProfile.GetLocationData(Game.CurrentLocation);
		ServiceRank serviceRank = l_playerProfile.GetServiceRank(Game.CurrentLocation);
		
		if(serviceRank >= ServiceRank.Rank5)
		{
			return 1.0f;
		}
		
		// For example, at location 0 and Rank1 with 1300 appeal earned, the target is row 0,
		// column 0, which is 2600, so the result is 0.5.
		return GetProgress((float)l_locationData.m_appealEarned, (float)m_rankRequirements[(int)Game.CurrentLocation, (int)serviceRank].m_appeal, serviceRank);
	}
	
	public static float GetAppealProgress(float value)
	{
		ProfileManager.PlayerProfile l_playerProfile = ProfileManager.Instance.CurrentPlayerProfile;
		ServiceRank serviceRank = l_playerProfile.GetServiceRank(Game.CurrentLocation);
		
		if(serviceRank >= ServiceRank.Rank5)
		{
			return 1.0f;
		}
		
		// This overload uses the caller's amount instead of the profile's earned appeal; the rank
		// still comes from the profile.
		return GetProgress(value, (float)m_rankRequirements[(int)Game.CurrentLocation, (int)serviceRank].m_appeal, serviceRank);		
	}
	
	public static float GetExcitementProgress()
	{
		ProfileManager.PlayerProfile l_playerProfile = ProfileManager.Instance.CurrentPlayerProfile;
		ProfileManager.PlayerProfile.LocationData l_locationData = l_playerProfile.GetLocationData(Game.CurrentLocation);
		ServiceRank serviceRank = l_playerProfile.GetServiceRank(Game.CurrentLocation);
		
		if(serviceRank >= ServiceRank.Rank5)
		{
			return 1.0f;
		}
		
		// The same lookup as for appeal, but using the excitement column and the profile's earned
		// excitement.
		return GetProgress((float)l_locationData.m_excitementEarned, (float)m_rankRequirements[(int)Game.CurrentLocation, (int)serviceRank].m_excitement, serviceRank);
	}
	
	public static float GetExcitementProgress(float value)
	{
		ProfileManager.PlayerProfile l_playerProfile = ProfileManager.Instance.CurrentPlayerProfile;
		ServiceRank serviceRank = l_playerProfile.GetServiceRank(Game.CurrentLocation);
		
		if(serviceRank >= ServiceRank.Rank5)
		{
			return 1.0f;
		}
		
		// The caller's amount is measured against the excitement target for the current rank.
		return GetProgress(value, (float)m_rankRequirements[(int)Game.CurrentLocation, (int)serviceRank].m_excitement, serviceRank);		
	}
	
    public static float GetSatisfactionProgress()
	{
		ProfileManager.PlayerProfile l_playerProfile = ProfileManager.Instance.CurrentPlayerProfile;
		ProfileManager.PlayerProfile.LocationData l_locationData = l_playerProfile.GetLocationData(Game.CurrentLocation);
		ServiceRank serviceRank = l_playerProfile.GetServiceRank(Game.CurrentLocation);
		
		if(serviceRank >= ServiceRank.Rank5)
		{
			return 1.0f;
		}
		
		// For example, at location 1 and Rank3 the target is 44, so 22 satisfaction earned gives
		// 0.5.
		return GetProgress((float)l_locationData.m_satisfactionEarned, (float)m_rankRequirements[(int)Game.CurrentLocation, (int)serviceRank].m_satisfaction, serviceRank);
	}
	
	public static float GetSatisfactionProgress(float value)
	{
		ProfileManager.PlayerProfile l_playerProfile = ProfileManager.Instance.CurrentPlayerProfile;
		ServiceRank serviceRank = l_playerProfile.GetServiceRank(Game.CurrentLocation);
		
		if(serviceRank >= ServiceRank.Rank5)
		{
			return 1.0f;
		}
		
		// The caller's amount is measured against the satisfaction target for the current rank.
		return GetProgress(value, (float)m_rankRequirements[(int)Game.CurrentLocation, (int)serviceRank].m_satisfaction, serviceRank);		
	}
}
