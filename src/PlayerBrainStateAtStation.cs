using UnityEngine;

/// <summary>
/// Base for the clerk's tasks at the station given as param1: the walk to its reserved spot there,
/// and giving the spot back when the task ends, or when it is cancelled (right click) on the way.
/// </summary>
public abstract class PlayerBrainStateAtStation : PlayerBrainState
{
	protected Station	m_station;
	private bool		m_finished;

	public PlayerBrainStateAtStation(string name, BrainController brainController) : base(name, brainController)
	{
	}

	~PlayerBrainStateAtStation()
	{
		m_station = null;
	}

	/// <summary>
	/// Reserves the clerk's spot at the station and walks there; false when the task is dropped (no
	/// free spot, or no way there). Already standing there (e.g. after waiting at the station), no
	/// walk is needed.
	/// </summary>
	protected bool WalkToStation(object station)
	{
		m_station = (Station)station;
		m_finished = false;

		m_station.AddReservation(m_player);
		Station.Location location = m_station.GetReservedLocation(m_player);
		if (location == null)
		{
			return false;
		}

		Vector3 target = m_station.TransformPointNoScale(location.Position);
		return (m_player.Position - target).sqrMagnitude <= 25.0f || m_player.MoveTo(target);
	}

	public override void Exit()
	{
		if (!m_finished)
		{
			if (m_player.SteeringController.FollowRoute.IsOn)
			{
				m_player.StopMoveTo();
			}
			StopWork();
			ReleaseStation();
		}
		m_station = null;
	}

	/// <summary>
	/// The task is over: the spot is freed and the clerk goes idle.
	/// </summary>
	protected void Finish()
	{
		m_finished = true;
		ReleaseStation();
		m_player.BrainController.ChangeState("Idle");
	}

	/// <summary>
	/// The task goes on in another state, which keeps the spot.
	/// </summary>
	protected void HandOver(string stateName)
	{
		m_finished = true;
		m_player.BrainController.ChangeState(stateName, m_station);
	}

	/// <summary>
	/// A cancelled task stops what the clerk was playing at the station.
	/// </summary>
	protected virtual void StopWork()
	{
	}

	private void ReleaseStation()
	{
		m_station.RemoveOccupant(m_player);
		m_station.RemoveReservation(m_player);
		ReportFinished();
	}

	protected abstract void ReportFinished();
}
