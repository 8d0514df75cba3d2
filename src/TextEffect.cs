/*
 * Returns its game object to the object pool when TextEffectFinished is called.
 */
using UnityEngine;

public class TextEffect : Base
{
	public override void Awake()
	{
		base.Awake();
	}

	public void TextEffectFinished()
	{
		ObjectPoolManager.Instance.DestroyPooled(this.gameObject);
	}
}
