/*
 * On each left click, tweens the sprite's color to white over 0.5 s, then a second tween waits 0.5
 * s and turns it red over 0.5 s.
 */
using UnityEngine;

public class MemoryTest1Root : Base
{
	public BMTextMesh m_label;
	public PackedSprite m_sprite;
	
	
	// Use this for initialization
	public override void Awake()
	{
		base.Awake();

	}
	
	// Update is called once per frame
	public void Update () 
	{
		if(Input.GetMouseButtonDown(0))
		{
			iTween.ColorTo(m_sprite.gameObject, iTween.Hash("r", 1.0f, "g", 1.0f, "b", 1.0f, "a", 1.0f, "time", 0.5f));	
			
 			iTween.ColorTo(m_sprite.gameObject, iTween.Hash("delay", 0.5f, "r", 1.0f, "g", 0.0f, "b", 0.0f, "a", 1.0f, "time", 0.5f));
		}
	}
}
