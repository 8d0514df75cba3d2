// Small replacement for EZ GUI's sprites (SpriteRoot, SimpleSprite, PackedSprite, CSpriteFrame,
// UVAnimation, SpriteAnimationPump), written from the game's calls. Nothing is drawn: a sprite keeps
// its tint, size, offset and UVs, and plays its animations frame by frame in real time.
using UnityEngine;
using System.Collections.Generic;

// One frame of a sprite sheet: the UV rectangle it shows. Frames and animations are serialized with
// their sprite, so a clone of it plays them too.
[System.Serializable]
public class CSpriteFrame
{
	public Rect uvs = new Rect(0f, 0f, 1f, 1f);
}

// A named list of frames played at `framerate` frames per second. loopCycles: 0 plays once,
// n plays n more times, -1 loops for ever. A played-out animation stays on its last frame.
[System.Serializable]
public class UVAnimation
{
	public string name = "";
	public CSpriteFrame[] frames = new CSpriteFrame[0];
	public float framerate = 15f;
	public int loopCycles = 0;

	public int GetFrameCount()
	{
		return frames == null ? 0 : frames.Length;
	}
}

// A sprite is a mesh drawn by its renderer; the game reaches its material through it.
[RequireComponent(typeof(MeshRenderer))]
public class SpriteRoot : MonoBehaviour
{
	// Values a scene sets and the sprite keeps (the tint is the sprite's vertex colour, not its material's).
	public Color color = Color.white;
	public float width;
	public float height;
	public Vector3 offset;
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);

	public virtual void SetColor(Color c)
	{
		color = c;
	}

	public void SetSize(float w, float h)
	{
		width = w;
		height = h;
	}

	public void SetOffset(Vector3 o)
	{
		offset = o;
	}

	public void SetUVs(Rect uv)
	{
		uvRect = uv;
	}
}

public class SimpleSprite : SpriteRoot
{
}

// A sprite with animations; SpriteAnimationPump advances the one playing.
public class AutoSpriteBase : SpriteRoot
{
	public UVAnimation[] animations = new UVAnimation[0];
	public CSpriteFrame DefaultFrame { get; set; } = new CSpriteFrame();

	UVAnimation m_curAnim;
	int m_frame;
	int m_loopsDone;
	float m_timer;
	bool m_animating;

	// Index of the frame shown in the current animation (for the host's view and tests).
	public int CurrentFrame { get { return m_frame; } }

	public UVAnimation GetCurAnim()
	{
		return m_curAnim;
	}

	public int GetStateIndex(string animName)
	{
		if (animations != null)
		{
			for (int i = 0; i < animations.Length; ++i)
			{
				if (animations[i] != null && animations[i].name == animName)
				{
					return i;
				}
			}
		}
		return -1;
	}

	public void PlayAnim(string animName) { PlayAnim(GetStateIndex(animName), 0); }
	public void PlayAnim(string animName, int frame) { PlayAnim(GetStateIndex(animName), frame); }

	// An unknown animation is ignored, as a sprite without it would show nothing new.
	public void PlayAnim(int index, int frame)
	{
		if (animations == null || index < 0 || index >= animations.Length || animations[index] == null)
		{
			return;
		}
		m_curAnim = animations[index];
		m_frame = Mathf.Clamp(frame, 0, Mathf.Max(0, m_curAnim.GetFrameCount() - 1));
		m_loopsDone = 0;
		m_timer = 0f;
		ShowFrame();
		m_animating = true;
		SpriteAnimationPump.Instance.Add(this);
	}

	public void PauseAnim()
	{
		m_animating = false;
	}

	public void UnpauseAnim()
	{
		if (m_curAnim != null)
		{
			m_animating = true;
			SpriteAnimationPump.Instance.Add(this);
		}
	}

	public bool IsAnimating()
	{
		return m_animating;
	}

	void ShowFrame()
	{
		if (m_curAnim.frames != null && m_frame < m_curAnim.frames.Length && m_curAnim.frames[m_frame] != null)
		{
			uvRect = m_curAnim.frames[m_frame].uvs;
		}
	}

	// Advances by dt real seconds; false once the sprite no longer animates.
	internal bool StepAnim(float dt)
	{
		if (!m_animating || m_curAnim == null)
		{
			return false;
		}
		if (m_curAnim.framerate <= 0f || m_curAnim.GetFrameCount() == 0)
		{
			m_animating = false;
			return false;
		}
		float frameTime = 1f / m_curAnim.framerate;
		m_timer += dt;
		while (m_timer >= frameTime)
		{
			m_timer -= frameTime;
			if (m_frame + 1 < m_curAnim.GetFrameCount())
			{
				m_frame++;
			}
			else if (m_curAnim.loopCycles < 0 || m_loopsDone < m_curAnim.loopCycles)
			{
				m_loopsDone++;
				m_frame = 0;
			}
			else
			{
				m_animating = false;
				return false;
			}
			ShowFrame();
		}
		return true;
	}
}

public class PackedSprite : AutoSpriteBase
{
}

// Advances the playing sprites each frame by real time (the game pauses it while the game is
// paused). Made on demand, and kept across level loads.
public class SpriteAnimationPump : MonoBehaviour
{
	static SpriteAnimationPump s_instance;

	readonly List<AutoSpriteBase> m_sprites = new List<AutoSpriteBase>();
	bool m_running = true;
	float m_lastTime = -1f;

	public static SpriteAnimationPump Instance
	{
		get
		{
			if (s_instance == null)
			{
				GameObject go = new GameObject("SpriteAnimationPump");
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<SpriteAnimationPump>();
			}
			return s_instance;
		}
	}

	public void StartAnimationPump()
	{
		m_running = true;
		m_lastTime = Time.realtimeSinceStartup;
	}

	public static void StopAnimationPump()
	{
		if (s_instance != null)
		{
			s_instance.m_running = false;
		}
	}

	internal void Add(AutoSpriteBase sprite)
	{
		if (!m_sprites.Contains(sprite))
		{
			m_sprites.Add(sprite);
		}
	}

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		float dt = (m_lastTime < 0f) ? 0f : Mathf.Max(0f, now - m_lastTime);
		m_lastTime = now;
		if (!m_running || dt <= 0f)
		{
			return;
		}
		foreach (AutoSpriteBase sprite in m_sprites.ToArray())
		{
			if (sprite == null || !sprite.StepAnim(dt))
			{
				m_sprites.Remove(sprite);
			}
		}
	}

	void OnDestroy()
	{
		if (s_instance == this)
		{
			s_instance = null;
		}
	}
}
