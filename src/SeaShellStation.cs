using UnityEngine;

/// <summary>
/// A sea shell lying on the sand that the player picks up and hands to the beach customer who asked
/// for that kind of shell.
/// </summary>
public class SeaShellStation : Station
{
	/// <summary>
	/// Values index m_animName, so the order here must match that array.
	/// </summary>
	public enum SeaShellType
	{
		Type1 = 0,
		Type2,
		Type3,
	}

	public enum SeaShellState
	{
		None = -1,

		OnSand = 0,
		BeingCarried,
	}

	private SeaShellType m_seaShellType;
	private SeaShellState m_seaShellState;
	private GameObject m_spawnedFromGameObject = null;
	public AudioClip m_pickupSeaShellAudioClip = null;

	static private string[] m_animName =
	{
		"seashell_01",
		"seashell_02",
		"seashell_03",
	};	// must order this in the same way as SeaShellType enums


	// Event handling

	public override void Awake()
	{
		base.Awake();

		m_stationType = StationType.SeaShell;

		m_seaShellType = SeaShellType.Type1;
		m_seaShellState = SeaShellState.None;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		m_spawnedFromGameObject = null;
		m_pickupSeaShellAudioClip = null;
	}

	/// <summary>
	/// Leaves the shell type as it was; the spawner sets ShellType again before SpawnedIn.
	/// </summary>
	public void ObjectPoolReset()
	{
		m_seaShellState = SeaShellState.None;
	}


	// Accessors

	public SeaShellType ShellType
	{
		get
		{
			return m_seaShellType;
		}

		set
		{
			m_seaShellType = value;
		}
	}


	// Actions

	public void SpawnedIn(GameObject spawnedFromGameObject)
	{
		m_spawnedFromGameObject = spawnedFromGameObject;

		if (m_checkbox != null)
		{
			m_checkbox.m_sprite.gameObject.SetActiveRecursively(false);
		}

		// Frame 0 paused shows a still picture of the shell; frame 1 is its highlight.
		m_currentAnimIndex = m_sprite.GetStateIndex(m_animName[(int)m_seaShellType]);
		m_sprite.PlayAnim(m_currentAnimIndex, 0);
		m_sprite.PauseAnim();

		IsHighlightable = true;
		m_seaShellState = SeaShellState.OnSand;
	}


	// Station methods

	public override bool CanPerformActionAtEmptyStation(Character character)
	{
		return m_seaShellState == SeaShellState.OnSand;
	}

	public override bool CanPerformServiceOnCustomerAtStation(Character character)
	{
		return false;
	}

	public override bool CanWaitAtStationBeforePerformingService(Character character)
	{
		return false;
	}

	public override bool CanCharacterMoveToThisStation(Character character)
	{
		if (m_seaShellState != SeaShellState.OnSand)
		{
			return false;
		}

		// Only the player can pick up a sea shell
		return character is Player;
	}

	public override void StartPerformingActionAtEmptyStation()
	{
		if (m_pickupSeaShellAudioClip != null)
		{
			AudioManager.Instance.Play(m_pickupSeaShellAudioClip, this.transform);
		}
	}

	public override void FinishPerformingActionAtEmptyStation()
	{
		Player player = CharacterManager.Player;
		// A failed pickup (hands full) leaves the shell on the sand and still selectable.
		if (player.PickUpItem(gameObject))
		{
			m_seaShellState = SeaShellState.BeingCarried;
			IsHighlightable = false;

			// Tell the spawner that the player's picked it up, so it can lay down another shell.
			if (m_spawnedFromGameObject != null)
			{
				m_spawnedFromGameObject.SendMessage("PlayerPickedUpSeaShell", this, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// Pickup is instant, so Finish runs right after Start.
	/// </summary>
	public override bool IsFinishedPerformingActionAtEmptyStation()
	{
		return true;
	}


	public void MouseEnter()
	{
		Highlight(true);
	}

	public void MouseExit()
	{
		Highlight(false);
	}
}
