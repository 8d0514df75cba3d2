// The host's loop: boots the game the way Unity would start it and turns each command line into the
// input of the frames that follow. Tests drive the game through the same class.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public class Host
{
	public const float FrameTime = 1.0f / 30.0f;

	private readonly TextWriter m_output;

	public Host(TextWriter output)
	{
		m_output = output;
	}

	public bool Quit
	{
		get { return Engine.QuitRequested; }
	}

	public void Boot(string level)
	{
		Engine.Reset();
		Engine.LevelBuilder = Levels.Build;
		Engine.LoadLevel(level);
	}

	public void Run(TextReader input)
	{
		string line;
		while (!Quit && (line = input.ReadLine()) != null)
		{
			Execute(line);
		}
		// The end of the input closes the game as its window would.
		Application.Quit();
	}

	public void Execute(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
		{
			return;
		}
		string argument = words.Length > 1 ? words[1] : string.Empty;

		switch (words[0])
		{
			case "wait": Wait(float.Parse(argument, CultureInfo.InvariantCulture)); break;
			case "tap": Tap(argument); break;
			case "click": Click(argument); break;
			case "drag": Drag(argument); break;
			case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), argument, true)); Frame(); break;
			case "type": Engine.TypeText(argument); Frame(); break;
			case "focus": Engine.SetFocus(argument == "on"); Frame(); break;
			case "show": m_output.Write(Show()); break;
			case "quit": Application.Quit(); break;
			default: m_output.WriteLine("unknown command: " + line); break;
		}
	}

	public void Frame()
	{
		Engine.Frame(FrameTime);
	}

	public void Wait(float seconds)
	{
		for (float time = 0.0f; time < seconds && !Quit; time += FrameTime)
		{
			Frame();
		}
	}

	/// <summary>
	/// An EZ GUI control, found by its object path, gets a tap as EZ GUI's input pump would hand it.
	/// </summary>
	public void Tap(string path)
	{
		GameObject control = Find(path);
		if (control == null)
		{
			return;
		}
		// The pointer is over the control while the mouse button goes down and up, so the screens
		// see the press and the release as well (and know it was over a control).
		UIManager.instance.Hover(control);
		Engine.SetMousePosition(ScreenPosition(control, true));
		Engine.SetMouseButton(0, true);
		Frame();
		Engine.SetMouseButton(0, false);
		// A control under an interface that a window above it has taken the focus from is covered:
		// EZ GUI's raycast hits the window first.
		InterfaceManager interfaceManager = UnityEngine.Object.FindObjectOfType(typeof(InterfaceManager)) as InterfaceManager;
		if ((interfaceManager != null && interfaceManager.IsCovered(control)) || !UIManager.instance.Tap(control))
		{
			m_output.WriteLine("tap: " + path + " does not take input now");
		}
		Frame();
	}

	/// <summary>
	/// Presses and releases a mouse button over an object, seen through the game camera (the GUI
	/// camera for objects on the GUI layer).
	/// </summary>
	public void Click(string argument)
	{
		string[] words = argument.Split(' ');
		int button = words.Length > 1 ? int.Parse(words[1]) : 0;
		if (!MoveMouseTo(words[0]))
		{
			return;
		}
		Frame();
		Engine.SetMouseButton(button, true);
		Frame();
		Engine.SetMouseButton(button, false);
		Frame();
	}

	/// <summary>
	/// A drag that starts on an EZ GUI control (a gesture's button) presses that control, as EZ GUI's
	/// input pump would after its raycast.
	/// </summary>
	public void Drag(string argument)
	{
		string[] paths = argument.Split(' ');
		if (!MoveMouseTo(paths[0]))
		{
			return;
		}
		Frame();
		Engine.SetMouseButton(0, true);
		GameObject control = Find(paths[0]);
		bool pressed = UIManager.instance.Press(control, true);
		Frame();
		Vector3 from = Input.mousePosition;
		GameObject target = Find(paths[1]);
		if (target != null)
		{
			Vector3 to = ScreenPosition(target, target.layer == (int)Global.Layer.Interface2D);
			for (int step = 1; step <= 10; ++step)
			{
				Engine.SetMousePosition(Vector3.Lerp(from, to, step / 10.0f));
				Frame();
			}
		}
		Engine.SetMouseButton(0, false);
		if (pressed)
		{
			UIManager.instance.Press(control, false);
		}
		Frame();
	}

	private bool MoveMouseTo(string path)
	{
		GameObject target = Find(path);
		if (target == null)
		{
			return false;
		}
		// The pointer leaves the control it was over.
		UIManager.instance.Hover(null);
		Engine.SetMousePosition(ScreenPosition(target, target.layer == (int)Global.Layer.Interface2D));
		return true;
	}

	/// <summary>
	/// Where the object is on the screen: EZ GUI controls and the GUI layer are seen through the
	/// GUI camera, the world through the game camera.
	/// </summary>
	private static Vector3 ScreenPosition(GameObject target, bool onGui)
	{
		Vector3 position = target.collider != null ? target.collider.bounds.center : target.transform.position;
		Game game = UnityEngine.Object.FindObjectOfType(typeof(Game)) as Game;
		Camera camera = game == null ? Camera.main : onGui ? game.GUICamera : game.GameCamera;
		if (camera == null)
		{
			return new Vector3(UnityEngine.Screen.width / 2, UnityEngine.Screen.height / 2, 0);
		}
		Vector3 screen = camera.WorldToScreenPoint(position);
		return new Vector3(screen.x, screen.y, 0);
	}

	/// <summary>
	/// Whether the object lies within the screen, seen by the camera that sees it: the GUI camera for
	/// the interfaces and the GUI layer, the game camera for the stage.
	/// </summary>
	private static bool OnScreen(GameObject target, bool onGui)
	{
		Vector3 screen = ScreenPosition(target, onGui || target.layer == (int)Global.Layer.Interface2D);
		return screen.x >= 0 && screen.x <= UnityEngine.Screen.width && screen.y >= 0 && screen.y <= UnityEngine.Screen.height;
	}

	/// <summary>
	/// An object by its path from a root ("FrontendRoot/TitleScreen/StartButton"), active or not.
	/// </summary>
	public GameObject Find(string path)
	{
		string[] parts = path.Split(new[] { '/' }, 2);
		foreach (GameObject root in Engine.RootObjects)
		{
			if (root.name != parts[0])
			{
				continue;
			}
			Transform found = parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
			if (found != null)
			{
				return found.gameObject;
			}
		}
		m_output.WriteLine("no object " + path);
		return null;
	}

	/// <summary>
	/// What a player would see: the current screen, and the active controls, texts, sprites (the
	/// animation and frame they show) and progress bars by path, those off the screen left out.
	/// </summary>
	public string Show()
	{
		StringBuilder text = new StringBuilder();
		ScreenManager screenManager = UnityEngine.Object.FindObjectOfType(typeof(ScreenManager)) as ScreenManager;
		text.AppendLine("screen " + (screenManager != null ? screenManager.CurrentScreenType.ToString() : "None"));
		// The active objects of the scene, prefabs left out.
		HashSet<UnityEngine.Object> active = new HashSet<UnityEngine.Object>(UnityEngine.Object.FindObjectsOfType(typeof(GameObject)));
		foreach (GameObject root in Engine.RootObjects)
		{
			Show(root.transform, root.name, active, root.GetComponent<StageRoot>() == null, text);
		}
		return text.ToString();
	}

	private static void Show(Transform node, string path, HashSet<UnityEngine.Object> active, bool onGui, StringBuilder text)
	{
		// As in Unity 3, an object's own flag decides: an active child of an inactive parent shows.
		if (active.Contains(node.gameObject) && OnScreen(node.gameObject, onGui))
		{
			IUIObject control = node.GetComponent(typeof(IUIObject)) as IUIObject;
			if (control != null && control.controlIsEnabled)
			{
				text.AppendLine("control " + path);
			}
			BMTextMesh label = node.GetComponent<BMTextMesh>();
			if (label != null && !string.IsNullOrEmpty(label.Text))
			{
				text.AppendLine("text " + path + ": " + label.Text);
			}
			// A control's own picture is left to its control line.
			AutoSpriteBase sprite = node.GetComponent<AutoSpriteBase>();
			if (sprite != null && control == null)
			{
				UVAnimation picture = sprite.GetCurAnim();
				text.AppendLine("sprite " + path + (picture != null ? ": " + (picture.name + " " + sprite.CurrentFrame).Trim() : ""));
			}
			ProgressBarAdvanced bar = node.GetComponent<ProgressBarAdvanced>();
			if (bar != null)
			{
				text.AppendLine("bar " + path + ": " + bar.GetValue().ToString("0.##", CultureInfo.InvariantCulture));
			}
		}
		foreach (Transform child in node)
		{
			Show(child, path + "/" + child.name, active, onGui, text);
		}
	}
}
