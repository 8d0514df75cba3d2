using UnityEngine;

/// <summary>
/// Lays a sea shell of each kind on its spot in the sand (one spot per SeaShellStation.SeaShellType,
/// in the order of that enum).
/// </summary>
public class SeaShellMakerStation : ItemMakerStation
{
	public override void Awake()
	{
		base.Awake();

		m_stationType = StationType.SeaShellMaker;
	}

	protected override void Stock(GameObject item, int spotIndex)
	{
		SeaShellStation seaShell = item.GetComponent<SeaShellStation>();
		seaShell.ShellType = (SeaShellStation.SeaShellType)spotIndex;
		seaShell.SpawnedIn(gameObject);
	}

	// Sent by a shell of this maker when the player picks it up.
	private void PlayerPickedUpSeaShell(SeaShellStation seaShell)
	{
		LayItem((int)seaShell.ShellType);
	}
}
