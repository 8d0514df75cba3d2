using System;
using UnityEngine;

/// <summary>
/// Activities game: the arrows slide the activity pictures past like a carousel, each with its own
/// header (STR_HEADER_ACTIVITIES_02 for the first).
/// </summary>
[Serializable]
public class MicroGameActivities : MicroGameChoice
{
	public PackedSprite[] m_activitySprites;

	private PackedSprite m_currentActivitySprite;
	private Vector3 m_activityPosition;

	protected override string HeaderKey { get { return "STR_HEADER_ACTIVITIES"; } }
	protected override Global.TutorialType TutorialType { get { return Global.TutorialType.MicroGameActivities; } }
	protected override int NumChoices { get { return m_activitySprites.Length; } }

	public override void Awake()
	{
		base.Awake();

		// Every picture slides to and from the first sprite's editor position.
		m_activityPosition = m_activitySprites[0].transform.localPosition;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		m_activitySprites = null;
		m_currentActivitySprite = null;
	}

	public override void ShowMicroGame(Station station, Customer customer)
	{
		base.ShowMicroGame(station, customer);

		// All pictures start invisible; the first arrow press slides one in.
		m_currentActivitySprite = null;
		foreach (PackedSprite activitySprite in m_activitySprites)
		{
			activitySprite.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 0.0f);
		}
	}

	/// <summary>
	/// The new picture comes in from the side the arrow points away from, the old one leaves on the other.
	/// </summary>
	protected override void ShowChoice(int step)
	{
		float offset = (step < 0) ? 200.0f : -200.0f;
		if (m_currentActivitySprite != null)
		{
			SlideActivitySprite(m_currentActivitySprite, m_activityPosition - new Vector3(offset, 0.0f, 0.0f), 0.0f);
		}

		m_currentActivitySprite = m_activitySprites[m_currentChoice];
		m_currentActivitySprite.transform.localPosition = m_activityPosition + new Vector3(offset, 0.0f, 0.0f);
		m_currentActivitySprite.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 0.0f);
		SlideActivitySprite(m_currentActivitySprite, m_activityPosition, 1.0f);

		m_headerLabel.Text = TextManager.Instance.GetText("STR_HEADER_ACTIVITIES_" + (m_currentChoice + 2).ToString("D2"));
	}

	private void SlideActivitySprite(PackedSprite activitySprite, Vector3 localPosition, float alpha)
	{
		// Stopping running tweens first keeps a fast double press from leaving a picture halfway.
		iTween.Stop(activitySprite.gameObject);
		iTween.ColorTo(activitySprite.gameObject, iTween.Hash("r", 0.5f, "g", 0.5f, "b", 0.5f, "a", alpha, "time", 0.15f));
		iTween.MoveTo(activitySprite.gameObject, iTween.Hash("x", localPosition.x, "y", localPosition.y, "z", localPosition.z,
			"islocal", true, "time", 0.15f, "easetype", iTween.EaseType.easeOutCubic));
	}
}
