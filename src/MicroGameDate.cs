using System;
using UnityEngine;

/// <summary>
/// Date picker: the calendar shows the profile's current month and the arrows step through its
/// marked dates; each booked date turns the calendar to the next month.
/// </summary>
[Serializable]
public class MicroGameDate : MicroGameChoice
{
	public PackedSprite m_calendarSprite;
	public PackedSprite[] m_dateMarkers;

	protected override string HeaderKey { get { return "STR_HEADER_DATE"; } }
	protected override Global.TutorialType TutorialType { get { return Global.TutorialType.MicroGameDate; } }
	protected override int NumChoices { get { return m_dateMarkers.Length; } }

	public override void OnDestroy()
	{
		base.OnDestroy();

		m_calendarSprite = null;
		m_dateMarkers = null;
	}

	public override void ShowMicroGame(Station station, Customer customer)
	{
		base.ShowMicroGame(station, customer);

		// One frame per month.
		m_calendarSprite.PlayAnim(0, CurrentMonth);
		m_calendarSprite.PauseAnim();

		// No date is marked until the first arrow press.
		ShowChoice(0);
	}

	protected override void ShowChoice(int step)
	{
		for (int i = 0; i < m_dateMarkers.Length; ++i)
		{
			m_dateMarkers[i].gameObject.SetActiveRecursively(i == m_currentChoice);
		}

		if (m_currentChoice >= 0)
		{
			iTween.PunchScale(m_dateMarkers[m_currentChoice].gameObject, iTween.Hash("x", 0.5f, "y", 0.5f, "z", 0.0f, "time", 0.5f));
		}
	}

	public override void ConfirmButtonPressed()
	{
		base.ConfirmButtonPressed();

		ProfileManager.Instance.CurrentPlayerProfile.m_microGameDateCalender = (CurrentMonth + 1) % 12;
	}

	private int CurrentMonth
	{
		get { return Mathf.Abs(ProfileManager.Instance.CurrentPlayerProfile.m_microGameDateCalender) % 12; }
	}
}
