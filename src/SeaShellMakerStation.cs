using UnityEngine;

/// <summary>
/// Lays a sea shell of each kind on its spot in the sand; when the player picks one up, another of
/// that kind is laid in its place.
/// </summary>
public class SeaShellMakerStation : Station
{
	public GameObject m_seaShellPrefab = null;
	// One spot per SeaShellStation.SeaShellType, in the order of that enum.
	public Transform[] m_seaShellSpots = null;

	public override void Awake()
	{
		base.Awake();

		m_stationType = StationType.SeaShellMaker;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		m_seaShellPrefab = null;
		m_seaShellSpots = null;
	}

	public override void Start()
	{
		base.Start();

		for (int i = 0; i < m_seaShellSpots.Length; i++)
		{
			LaySeaShell((SeaShellStation.SeaShellType)i);
		}
	}

	private void LaySeaShell(SeaShellStation.SeaShellType shellType)
	{
		Transform spot = m_seaShellSpots[(int)shellType];
		GameObject shellObject = ObjectPoolManager.Instance.CreatePooled(m_seaShellPrefab, spot.position, spot.rotation);
		shellObject.transform.parent = spot;

		SeaShellStation seaShell = shellObject.GetComponent<SeaShellStation>();
		seaShell.ShellType = shellType;
		seaShell.SpawnedIn(gameObject);
	}

	// Sent by a shell of this maker when the player picks it up.
	private void PlayerPickedUpSeaShell(SeaShellStation seaShell)
	{
		LaySeaShell(seaShell.ShellType);
	}
}
