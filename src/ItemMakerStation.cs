using UnityEngine;

/// <summary>
/// Lays an item the player can pick up on each of its spots (the sea shells in the sand, the dishes
/// at the kitchen's pass); when the player picks one up, another of its kind is laid in its place.
/// </summary>
public abstract class ItemMakerStation : Station
{
	public GameObject m_itemPrefab = null;
	public Transform[] m_itemSpots = null;

	public override void OnDestroy()
	{
		base.OnDestroy();

		m_itemPrefab = null;
		m_itemSpots = null;
	}

	public override void Start()
	{
		base.Start();

		for (int i = 0; i < m_itemSpots.Length; i++)
		{
			LayItem(i);
		}
	}

	protected void LayItem(int spotIndex)
	{
		Transform spot = m_itemSpots[spotIndex];
		GameObject item = ObjectPoolManager.Instance.CreatePooled(m_itemPrefab, spot.position, spot.rotation);
		item.transform.parent = spot;
		Stock(item, spotIndex);
	}

	/// <summary>
	/// Makes a newly laid item the kind its spot holds.
	/// </summary>
	protected abstract void Stock(GameObject item, int spotIndex);
}
