/*
 * Draws a fill bar made of several ProgressBarLayer segments placed side by side, with an optional
 * layer that scrolls its texture across them. SetValue turns a 0–1 value into a target width for
 * one segment and caps it to the space the earlier segments leave. Update eases each segment's
 * current width toward its target and runs the layout again only when a width has changed.
 * SetPreviousValue drives segment 0 and SetNewValue drives segment 1 with the difference, so the
 * second segment shows the gain. Awake must run before SetValue or Update, because it builds
 * m_fillBars.
 */
using UnityEngine;

public class ProgressBarAdvanced : ProgressBar {
	
	[System.Serializable]
	public class FillBarInfo
	{
		public ProgressBarLayer m_layer;
		
		~FillBarInfo()
		{
			m_layer = null;
		}
	}
	
	/// <summary>
	/// Each entry's layer becomes one segment in Awake, in array order; UpdateBarWidths lays the
	/// segments out from left to right in that same order.
	/// </summary>
	public FillBarInfo[] m_fillBarInfos;
	public ProgressBarLayer m_scrollingFillLayer;
	/// <summary>
	/// Width of a full bar. A value of 1 maps to this width, and the segments together are clipped
	/// so that their total never goes past it.
	/// </summary>
	public float m_maxFillBarWidth;
	
	private class FillBar
	{
		public ProgressBarLayer m_layer;
		public float m_currentWidth;
		public float m_desiredWidth;
		public float m_value;
		public float m_currentVelocity;
		
		~FillBar()
		{
			m_layer = null;
		}
	}
	/// <summary>
	/// Runtime state for each segment, in the same order as m_fillBarInfos.
	/// </summary>
	private FillBar[] m_fillBars;
	
	/// <summary>
	/// The value last passed to SetPreviousValue; SetNewValue subtracts it.
	/// </summary>
	private float m_previousValue;
	
	private Vector2 m_textureScrollOffset;
	private Vector2 m_textureScrollVelocity;
	
	private Vector2 m_desiredTextureScrollOffset;
	private Vector2 m_scrollSpeed;
	private float m_scrollT;
	/// <summary>
	/// Seconds left until the vertical scroll direction flips.
	/// </summary>
	private float m_changeScrollTimer;
	
	public override void Awake()
    {		
        base.Awake();
		
		m_previousValue = 0.0f;
		m_textureScrollOffset = Vector2.zero;
		
		// setup fill bars
		if(m_fillBarInfos.Length > 0)
		{
			// Every info entry must name a layer, because the next lines dereference it.
			m_fillBars = new FillBar[m_fillBarInfos.Length];
			for(int i=0; i < m_fillBarInfos.Length; ++i)
			{
				m_fillBars[i] = new FillBar();
				m_fillBars[i].m_layer = m_fillBarInfos[i].m_layer;
				// Layers start hidden; UpdateBarWidths turns each one on once its width is
				// positive.
				m_fillBars[i].m_layer.gameObject.SetActiveRecursively(false);
			}
		}
		else
		{
			m_fillBars = new FillBar[0];
		}
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		
		m_fillBarInfos = null;
		m_scrollingFillLayer = null;
		m_fillBars = null;
	}
	
    public void Update()
    {
		// fill bars
		bool wasUpdated = false;
		// SmoothDamp uses a smooth time of 0.5 s. The exact inequality check makes the layout run
		// again only while some segment is still moving.
		foreach(FillBar l_fillBar in m_fillBars)
		{
			float newWidth = Mathf.SmoothDamp(l_fillBar.m_currentWidth, l_fillBar.m_desiredWidth, ref l_fillBar.m_currentVelocity, 0.5f);
			if(newWidth != l_fillBar.m_currentWidth)
			{
				l_fillBar.m_currentWidth = newWidth;
				wasUpdated = true;
			}
		}
		if(wasUpdated)
		{
			UpdateBarWidths();
		}
		
		// scrolling texture
		if(m_scrollingFillLayer != null)
		{
			// The horizontal speed is fixed at -1 per second. The vertical speed flips sign every
			// 4–5 seconds and has a magnitude between 0.2 and 0.5 per second.
			m_changeScrollTimer -= Time.deltaTime;
			
			m_scrollSpeed.x = -1.0f;
			if(m_changeScrollTimer <= 0.0f)
			{
				m_changeScrollTimer = Random.Range(4.0f, 5.0f);
				
				// The vertical speed starts at 0, so the first roll takes the else branch and
				// gives a positive speed.
				if(m_scrollSpeed.y > 0.0f)
				{
					m_scrollSpeed.y = -(Random.Range(2.0f, 5.0f) * 0.1f);
				}
				else
				{
					m_scrollSpeed.y = Random.Range(2.0f, 5.0f) * 0.1f;
				}
			}
			m_desiredTextureScrollOffset.x += m_scrollSpeed.x * Time.deltaTime;
			m_desiredTextureScrollOffset.y += m_scrollSpeed.y * Time.deltaTime;
			
			// The desired offset moves at a steady rate, and the shown offset follows it with
			// smoothing of 0.5 s horizontally and 1.5 s vertically.
			m_textureScrollOffset.x = Mathf.SmoothDamp(m_textureScrollOffset.x, m_desiredTextureScrollOffset.x, ref m_textureScrollVelocity.x, 0.5f);
			m_textureScrollOffset.y = Mathf.SmoothDamp(m_textureScrollOffset.y, m_desiredTextureScrollOffset.y, ref m_textureScrollVelocity.y, 1.5f);
			m_scrollingFillLayer.TextureOffset = m_textureScrollOffset;		
		}
	}
	
	public void SetValue(float value, int barIndex, bool snap)
	{
		// An index that is out of range is ignored without any error.
		if(barIndex >= m_fillBars.Length || barIndex < 0)
		{
			return;
		}
		
		if(value < 0.0f)
		{
			value = 0.0f;
		}
		
		FillBar l_fillBar = m_fillBars[barIndex];
		l_fillBar.m_value = value;
		
		// The width is cut down to a whole number. For example, with a maximum of 200 and a value
		// of 0.337 it is 67.4, which becomes 67. Values above 1 are not clamped here, but the room
		// check below still limits them.
		float width = (int)(m_maxFillBarWidth * value);
		float sum = m_maxFillBarWidth;
		// The room left is the maximum minus the current widths (not the target widths) of the
		// earlier segments. For example, with a maximum of 200 and segment 0 currently at 120,
		// segment 1 is capped at 80.
		for(int i = barIndex-1; i >= 0; --i)
		{
			sum -= m_fillBars[i].m_currentWidth;
		}
		if(sum < 0.0f)
		{
			sum = 0.0f;
		}
		if(width > sum)
		{
			width = sum;
		}
		l_fillBar.m_desiredWidth = width;
		// With snap set, the easing is skipped and the segment jumps straight to its target on
		// this layout.
		if(snap)
		{
			l_fillBar.m_currentWidth = l_fillBar.m_desiredWidth;
		}
			
		UpdateBarWidths();
	}
	
	private void UpdateBarWidths()
	{
		float x=0.0f, currentX=0.0f;
		// The first segment's x position is the origin for every segment and for the scrolling
		// layer, so at least one segment is required.
		currentX = x = m_fillBars[0].m_layer.transform.localPosition.x;
		float width=0.0f, currentWidth=0.0f;
		
		foreach(FillBar l_fillBar in m_fillBars)
		{
			// update position
			if(currentX != l_fillBar.m_layer.transform.localPosition.x)
			{
				// Each segment starts where the previous segment's clipped width ended.
				Vector3 l_localPos = l_fillBar.m_layer.transform.localPosition;
				l_localPos.x = currentX;
				l_fillBar.m_layer.transform.localPosition = l_localPos;
			}
			
			// update width
			currentWidth = l_fillBar.m_currentWidth;
			// The width is clipped so that the segments so far do not add up to more than the
			// maximum.
			if(width + currentWidth > m_maxFillBarWidth)
			{
				currentWidth = m_maxFillBarWidth - width;
			}
			if(currentWidth != l_fillBar.m_layer.Width)
			{
				if(currentWidth > 0.0f)
				{
					if(!l_fillBar.m_layer.gameObject.active)
					{
						l_fillBar.m_layer.gameObject.SetActiveRecursively(true);
					}
					l_fillBar.m_layer.Width = currentWidth;
				}
				else
				{
					if(l_fillBar.m_layer.gameObject.active)
					{
						l_fillBar.m_layer.gameObject.SetActiveRecursively(false);
					}
					// Kept, so that the bar's return to its old width is seen as a change.
					l_fillBar.m_layer.Width = currentWidth;
				}
			}
			
			// setup next
			currentX += currentWidth;
			width += currentWidth;
		}
		
		// update scrolling layer
		if(m_scrollingFillLayer != null)
		{
			// The scrolling layer spans the total width less 6 units. At 6 or less it is hidden,
			// and its width is left as it was.
			width -= 6.0f; // end cap
			
			if(x != m_scrollingFillLayer.transform.localPosition.x)
			{
				Vector3 l_localPos = m_scrollingFillLayer.transform.localPosition;
				l_localPos.x = x;
				m_scrollingFillLayer.transform.localPosition = l_localPos;
			}
			
			if(m_scrollingFillLayer.Width != width)
			{
				if(width > 0.0f)
				{
					if(!m_scrollingFillLayer.gameObject.active)
					{
						m_scrollingFillLayer.gameObject.SetActiveRecursively(true);
					}
					m_scrollingFillLayer.Width = width;
				}
				else
				{
					if(m_scrollingFillLayer.gameObject.active)
					{
						m_scrollingFillLayer.gameObject.SetActiveRecursively(false);
					}
				}
			}
		}
	}
	
	public void SetPreviousValue(float value, bool snap)
	{
		m_previousValue = value;
		// The earlier value always drives segment 0.
		SetValue(m_previousValue, 0, snap);
	}
	
	public void SetNewValue(float value, bool snap)
	{
		// For example, with a previous value of 0.4 and a new value of 0.55, segment 1 gets 0.15.
		// If the new value is smaller, the negative difference is clamped to 0 in SetValue.
		SetValue(value - m_previousValue, 1, snap);
	}
	
	/// <summary>
	/// This returns the largest stored segment value, not the sum: with 0.4 and 0.15 it returns
	/// 0.4.
	/// </summary>
	public float GetValue()
	{
		float value = 0.0f;
		for(int i=0; i < m_fillBars.Length; ++i)
		{
			if(m_fillBars[i].m_value > value)
			{
				value = m_fillBars[i].m_value;
			}
		}
		
		return value;
	}
}
