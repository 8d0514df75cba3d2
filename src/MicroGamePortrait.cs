/*
 * Pooled portrait that shows a customer's expression by holding its sprite on the frame numbered
 * by an emotion value.
 */
using System.Xml.Serialization;

public class MicroGamePortrait : Base
{
    public PackedSprite m_expressionSprite;

    private int m_currentFrame;

    public override void Awake()
    {
        base.Awake();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        m_expressionSprite = null;
    }

    public void ObjectPoolReset()
    {
        // The -1 makes the next SetExpression replay the sprite.
        m_currentFrame = -1;
        this.transform.localScale = UnityEngine.Vector3.one;
    }

    /// <summary>
    /// The emotion's integer value is the frame index; the sprite is replayed only when it differs
    /// from the last one shown.
    /// </summary>
    public void SetExpression(Customer.EmotionType emotionType)
    {
        if (emotionType != (Customer.EmotionType)m_currentFrame)
        {
            m_currentFrame = (int)emotionType;
            m_expressionSprite.PlayAnim(0, m_currentFrame);
            m_expressionSprite.PauseAnim();
        }
    }
} // MicroGamePortrait
