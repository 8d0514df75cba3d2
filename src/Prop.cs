/*
 * An interactive scene object. When highlighted, it shows frame 1 of its current animation,
 * paused, on its own sprite and on each linked sprite, and tweens its x and y scale up by 2.5%.
 * When the highlight is removed, it shows frame 0 and tweens back to m_defaultLocalScale. A
 * highlight takes effect only while IsHighlightable is true, and clearing IsHighlightable removes
 * an active highlight first.
 */
using UnityEngine;

public class Prop : Base {
	
	protected bool m_isHighlighted;
	protected bool m_isHighlightable;
	
	protected PackedSprite m_sprite;
	protected int m_currentAnimIndex;
	public PackedSprite[] m_linkedSprites;
	
    public override void Awake()
    {
        base.Awake();
		
		m_currentAnimIndex = 0;
		m_isHighlighted = false;
		m_isHighlightable = false;
		
		m_sprite = base.gameObject.GetComponent<PackedSprite>();
    }
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		
		m_sprite = null;
		m_linkedSprites = null;
	}

	public void Highlight(bool value)
	{
		// A repeated call with the same state returns early, so the tween is not restarted.
		if(value == m_isHighlighted)
		{
			return;
		}

		// Turning the highlight off is always allowed; turning it on needs the highlightable flag.
		if(value && !m_isHighlightable)
		{
			return;
		}
		
		m_isHighlighted = value;
		
		if(m_isHighlighted)
		{
			if(m_sprite != null)
			{
				m_sprite.PlayAnim(m_currentAnimIndex, 1);
				m_sprite.PauseAnim();
			}
			// Unlike m_sprite, m_linkedSprites is not null-checked, so it must be at least an
			// empty array.
			foreach(PackedSprite l_sprite in m_linkedSprites)
			{
				l_sprite.PlayAnim(m_currentAnimIndex, 1);
				l_sprite.PauseAnim();
			}
			
			// A 0.075 s linear tween; z stays at its default scale.
			iTween.ScaleTo(base.gameObject, iTween.Hash( 	"x", m_defaultLocalScale.x*1.025f,
															"y", m_defaultLocalScale.y*1.025f,
															"z", m_defaultLocalScale.z,
															"time", 0.075f,
											 				"easetype", iTween.EaseType.linear));
		}
		else
		{
			if(m_sprite != null)
			{
				m_sprite.PlayAnim(m_currentAnimIndex, 0);
				m_sprite.PauseAnim();
			}
			foreach(PackedSprite l_sprite in m_linkedSprites)
			{
				l_sprite.PlayAnim(m_currentAnimIndex, 0);
				l_sprite.PauseAnim();
			}
			
			iTween.ScaleTo(base.gameObject, iTween.Hash(	"x", m_defaultLocalScale.x,
															"y", m_defaultLocalScale.y,
															"z", m_defaultLocalScale.z,
															"time", 0.075f,
											 				"easetype", iTween.EaseType.linear));
		}
	}

	public virtual bool MousePressed(int button, Vector3 hitPositionOnObject)
	{
		// default implementation does nothing, allows mouse to interact with prop
		return true;
	}

	public virtual void MouseReleased(int button)
	{
	}

	public Vector3 Position
	{
		get 
		{ 
			return transform.position; 
		}
	}
	public bool IsHighlightable
	{
		get 
		{ 
			return m_isHighlightable; 
		}
		set
		{
			// The highlight is removed while the flag still allows the change, so the prop is
			// never left enlarged and unhighlightable.
			if(!value && m_isHighlighted)
			{
				Highlight(false);
			}
			m_isHighlightable = value; 
		}
	}
}
