/*
 * Keeps the attached camera's viewport at a fixed aspect ratio by shrinking its rect and centering
 * it, with empty bands at the sides or top and bottom. Update recomputes the rect only when the
 * screen size changes, and the size and mouse properties read the camera rect, so they need Awake
 * to have set the camera first.
 */
using UnityEngine;

public class AspectUtility : MonoBehaviour
{
	public float m_wantedAspectRatio = 4/3f;
	
	Camera m_camera = null;
	float m_xInset = 0.0f;
	float m_yInset = 0.0f;
	Rect m_cameraRect;
	
	/// <summary>
	/// Starting at -1 makes the first Update always compute the rect.
	/// </summary>
	int m_lastScreenWidth = -1;
	int m_lastScreenHeight = -1;
	
	#region public Methods and Data

	public int ScreenHeight { get { return (int)(UnityEngine.Screen.height * m_camera.rect.height); } }
	public int ScreenWidth { get { return (int)(UnityEngine.Screen.width * m_camera.rect.width); } }
	
	public Vector3 MousePosition { get { return Input.mousePosition; } }
	
	public Vector3 MousePositionCentered 
	{ 
		get 
		{
			Vector3 mousePos = Input.mousePosition;
			mousePos.x -= (UnityEngine.Screen.width / 2);
			mousePos.y -= (UnityEngine.Screen.height / 2);
			
			// Maps viewport pixels onto a 1024x768 reference space; a viewport 512 pixels wide
			// gives x_scale 2.
			float x_scale = 1024f/ScreenWidth;
			float y_scale = 768f/ScreenHeight;
			
			mousePos.x *= x_scale;
			mousePos.y *= y_scale;
			
			return mousePos;
		}
	}

	public float XInset
	{
		get 
		{
			return m_xInset;
		}
	}

	public float YInset
	{
		get 
		{
			return m_yInset;
		}
	}

	#endregion
	
	#region Unity Methods
	public void Awake()
	{
		m_camera = camera;
		m_xInset = 0.0f;
		m_yInset = 0.0f;
		m_lastScreenWidth = -1;
		m_lastScreenHeight = -1;
		m_cameraRect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
	}

	public void OnDestroy()
	{
		m_camera = null;
	}

	public void Update ()
	{
		if(UnityEngine.Screen.width == m_lastScreenWidth && UnityEngine.Screen.height == m_lastScreenHeight)
		{
			return;	
		}
		m_lastScreenWidth = UnityEngine.Screen.width;
		m_lastScreenHeight = UnityEngine.Screen.height;
		
		float aspect = (UnityEngine.Screen.width/(float)UnityEngine.Screen.height);
		
		m_xInset = 0.0f;
		m_yInset = 0.0f;
		if(aspect > m_wantedAspectRatio)
		{
			// At 1920x1080 the aspect is about 1.778, so the inset is 1 - 1.333/1.778 = 0.25,
			// giving a rect at x 0.125 with width 0.75.
			m_xInset = 1.0f - (m_wantedAspectRatio/aspect);
			m_cameraRect = new Rect(m_xInset/2.0f, 0.0f, 1.0f-m_xInset, 1.0f);
		}
		else
		{
			m_yInset = 1.0f - (aspect/m_wantedAspectRatio);
			m_cameraRect = new Rect(0.0f, m_yInset/2.0f, 1.0f, 1.0f-m_yInset);
		}
		
		m_camera.rect = m_cameraRect;
	}
	#endregion
}
