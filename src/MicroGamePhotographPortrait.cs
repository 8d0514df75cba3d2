/*
 * Holds the sprite whose frames MicroGamePhotograph picks to show a customer's portrait by focus,
 * and resets scale on pool reuse.
 */
using System.Xml.Serialization;

public class MicroGamePhotographPortrait : Base
{
    public PackedSprite m_portrait1;

    public override void Awake()
    {
        base.Awake();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        m_portrait1 = null;
    }

    public void ObjectPoolReset()
    {
        this.transform.localScale = UnityEngine.Vector3.one;
    }
} // MicroGamePhotographPortrait
