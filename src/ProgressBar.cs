/*
 * Subclass of Base that adds no behaviour; its Awake only runs the base Awake.
 */
using UnityEngine;

public class ProgressBar : Base {
	
	public override void Awake()
    {
        base.Awake();
	}
}
