// Stand-in for the lost developer memory-test scenes (stubs/Scenes): MemoryTest2, played directly
// by a developer (the host's --level MemoryTest2), whose click loads MemoryTest1, whose click tints
// its sprite.
using UnityEngine;
using static SceneBuilder;

public static partial class Levels
{
	/// <summary>
	/// Played without the boot level, so the scene holds the screen manager that takes its screen
	/// as current and changes to MemoryTest1.
	/// </summary>
	private static void MemoryTest2()
	{
		if (Object.FindObjectOfType(typeof(ScreenManager)) == null)
		{
			Add<ScreenManager>(Root("ScreenManager"));
		}
		GameObject root = Root("MemoryTest2Root");
		Add<MemoryTest2Root>(root);
		Add<MemoryTest2Screen>(root);
	}

	private static void MemoryTest1()
	{
		GameObject root = Root("MemoryTest1Root");
		MemoryTest1Root memoryTest1Root = Fill(Add<MemoryTest1Root>(root));
		// EZ GUI sprites' materials draw at full colour with a 0.5 grey tint.
		memoryTest1Root.m_sprite.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
		Add<MemoryTest1Screen>(root);
	}
}
