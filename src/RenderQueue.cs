/*
 * Gives this object's material a render queue number: the base value of its RenderType band plus
 * m_renderOffset. Higher queues draw later, so bands draw from sky up to window. Awake applies the
 * number, and ProgressBarLayer calls the parameterless overload again after it swaps its material.
 */
using UnityEngine;

public class RenderQueue : Base {
	public enum RenderType
	{
		SceneSky,
		SceneBackground,
		SceneForeground,
		InterfaceMicroGame,
		InterfaceWindow,
		InterfaceTopBar,
	}
	
	public const int SCENE_SKY_PRIORITY = 1000;
	public const int SCENE_BACKGROUND_PRIORITY = 2000;
	public const int SCENE_FOREGROUND_PRIORITY = 3100;
	/// <summary>
	/// TopBar is listed last in the enum, but its number sits between foreground and micro game, so
	/// it draws below micro games and windows.
	/// </summary>
	public const int INTERFACE_TOPBAR_PRIORITY = 3200;
	public const int INTERFACE_MICROGAME_PRIORITY = 3300;
	public const int INTERFACE_WINDOW_PRIORITY = 3400;
    
	//	shared properties
	public int m_renderOffset;
	
	//	shader properties
	public RenderType m_renderType = RenderType.SceneForeground;
	
    public override void Awake()
    {
        base.Awake();
		
		SetMaterialRenderQueueOrder();
    }
	
	/// <summary>
	/// Applies the queue of this object's render type; the 3000 starting value is always replaced.
	/// </summary>
	public void SetMaterialRenderQueueOrder()
	{
		int renderOrder = 3000;
		
		renderOrder = GetRenderQueueValue();
		SetMaterialRenderQueueOrder(renderOrder);
	}
	
	public void SetMaterialRenderQueueOrder(int renderOrder)
	{
		// The queue is set on this renderer's material only.
		renderer.material.renderQueue = renderOrder;
	}
	
	public int GetRenderQueueValue()
	{
		switch(m_renderType)
		{
			case RenderType.SceneSky: 			return SCENE_SKY_PRIORITY + m_renderOffset;
			case RenderType.SceneBackground:	return SCENE_BACKGROUND_PRIORITY + m_renderOffset;
			case RenderType.SceneForeground: 	return SCENE_FOREGROUND_PRIORITY + m_renderOffset;
			case RenderType.InterfaceMicroGame:	return INTERFACE_MICROGAME_PRIORITY + m_renderOffset;
			case RenderType.InterfaceWindow: 	return INTERFACE_WINDOW_PRIORITY + m_renderOffset;
			case RenderType.InterfaceTopBar:	return INTERFACE_TOPBAR_PRIORITY + m_renderOffset;
			
			// Reached only for a value cast outside the enum; it falls back to the sky band.
			default: 							return SCENE_SKY_PRIORITY + m_renderOffset;
		}
	}
}
