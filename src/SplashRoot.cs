/*
 * Holds the splash sprite and developer texture that the splash screen reads, and clears both
 * references when destroyed.
 */
using UnityEngine;

public class SplashRoot : Base
{	
	public SimpleSprite m_splashSprite;
	public Texture2D    m_developerTexture;
	#region Base Overriden Functions

	override public void Awake()
	{
		base.Awake();
	}
	
	override public void OnDestroy()
	{
		base.OnDestroy();

		m_splashSprite     = null;
		m_developerTexture = null;
	}
	#endregion
}
