using UnityEngine;

/// <summary>
/// Developer memory test: a click switches to the first memory test screen.
/// </summary>
public class MemoryTest2Root : Base
{
	// Update is called once per frame
	public void Update () 
	{
		if(Input.GetMouseButtonDown(0))
		{
			ScreenManager.Instance.LoadAndChangeScreen(ScreenManager.ScreenType.MemoryTest1);
		}
	}
}
