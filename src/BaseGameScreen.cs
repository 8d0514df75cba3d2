using UnityEngine;
using System.Collections;

/// <summary>
/// Base for the screens played with the mouse: picks the objects under the pointer, keeps the
/// dragged object and the tutorial's click and drag targets, and plays the floating money texts
/// and particle trails.
/// </summary>
public class BaseGameScreen : Screen
{
    // Height above a character's feet at which its floating money text starts, and how far it rises.
    private const float FLOATING_TEXT_HEIGHT = 120.0f;
    private const float FLOATING_TEXT_RISE = 60.0f;
    private const float FLOATING_TEXT_TIME = 1.5f;

    // The last pick the screen made; draggable items read it while they are dragged.
    protected RaycastHit[] m_hits;

    // The pause menu (opened from the top bar), set by the subclass in Start; null on screens without one.
    protected Window m_menuWindow;

    private Transform m_draggingObject;
    private Transform m_clickTarget;
    private Transform m_dragTarget;

    public override void Awake()
    {
        base.Awake();

        m_hits = new RaycastHit[0];
        m_menuWindow = null;
        m_draggingObject = null;
        m_clickTarget = null;
        m_dragTarget = null;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        m_hits = null;
        m_menuWindow = null;
        m_draggingObject = null;
        m_clickTarget = null;
        m_dragTarget = null;
    }

    public virtual void Update()
    {
    }

    /// <summary>
    /// Raycasts from the game camera through the screen position; hits are sorted nearest first.
    /// </summary>
    public RaycastHit[] Pick(Vector3 screenPosition, int layerMask)
    {
        return Pick(Game.Instance.GameCamera, screenPosition, layerMask);
    }

    public RaycastHit[] Pick(Camera camera, Vector3 screenPosition, int layerMask)
    {
        if (camera == null)
        {
            return new RaycastHit[0];
        }

        Ray ray = camera.ScreenPointToRay(screenPosition);
        RaycastHit[] hits = Physics.RaycastAll(ray, Mathf.Infinity, layerMask);
        System.Array.Sort(hits, CompareHitDistance);
        return hits;
    }

    private static int CompareHitDistance(RaycastHit a, RaycastHit b)
    {
        return a.distance.CompareTo(b.distance);
    }

    /// <summary>
    /// Finds the nearest hit whose object, or one of its parents, has a component of the type, and
    /// returns the transform that carries it.
    /// </summary>
    public bool GetFirstHitOfType(RaycastHit[] hits, System.Type type, out Transform hitTransform, out RaycastHit hit)
    {
        if (hits != null)
        {
            foreach (RaycastHit candidate in hits)
            {
                for (Transform t = candidate.transform; t != null; t = t.parent)
                {
                    if (t.GetComponent(type) != null)
                    {
                        hitTransform = t;
                        hit = candidate;
                        return true;
                    }
                }
            }
        }

        hitTransform = null;
        hit = new RaycastHit();
        return false;
    }

    /// <summary>
    /// Finds the nearest hit customer that stands at a station; customers still walking are
    /// skipped.
    /// </summary>
    public bool GetFirstCustomerAtAStation(RaycastHit[] hits, out Transform hitTransform, out RaycastHit hit)
    {
        if (hits != null)
        {
            foreach (RaycastHit candidate in hits)
            {
                for (Transform t = candidate.transform; t != null; t = t.parent)
                {
                    Customer customer = (Customer)t.GetComponent(typeof(Customer));
                    if (customer != null)
                    {
                        if (customer.CurrentStation != null)
                        {
                            hitTransform = t;
                            hit = candidate;
                            return true;
                        }
                        break;
                    }
                }
            }
        }

        hitTransform = null;
        hit = new RaycastHit();
        return false;
    }

    /// <summary>
    /// By default the game mode supplies the micro-games; screens with their own override this.
    /// </summary>
    public virtual BaseMicroGame GetMicroGameForServiceType(ServicesManager.ServiceType serviceType)
    {
        if (GameMode != null)
        {
            return GameMode.GetMicroGameForServiceType(serviceType);
        }
        return null;
    }

    /// <summary>
    /// Shows "+$value" rising above the character; the text goes back to the pool when it ends.
    /// Screens without a floating text prefab (no InGameRoot) show nothing.
    /// </summary>
    public void AddFloatingMoneyText(Character character, int value, Vector3 offset)
    {
        InGameRoot inGameRoot = FindObjectOfType(typeof(InGameRoot)) as InGameRoot;
        if (character == null || inGameRoot == null || inGameRoot.m_floatingMoneyTextPrefab == null)
        {
            return;
        }

        Vector3 position = character.transform.position + new Vector3(0.0f, FLOATING_TEXT_HEIGHT, 0.0f) + offset;
        GameObject text = ObjectPoolManager.Instance.CreatePooled(inGameRoot.m_floatingMoneyTextPrefab, position, Quaternion.identity);

        BMTextMesh label = text.GetComponentInChildren<BMTextMesh>();
        if (label != null)
        {
            label.Text = "+" + Global.ToMoneyString(value);
        }

        // TextEffect hands the text back to the pool when the rise completes.
        if (text.GetComponent<TextEffect>() != null)
        {
            iTween.MoveTo(text, iTween.Hash("y", position.y + FLOATING_TEXT_RISE, "time", FLOATING_TEXT_TIME,
                                            "easetype", iTween.EaseType.easeOutCubic, "oncomplete", "TextEffectFinished"));
        }
        else
        {
            iTween.MoveTo(text, iTween.Hash("y", position.y + FLOATING_TEXT_RISE, "time", FLOATING_TEXT_TIME,
                                            "easetype", iTween.EaseType.easeOutCubic));
            ObjectPoolManager.Instance.DestroyPooled(text, FLOATING_TEXT_TIME);
        }
    }

    /// <summary>
    /// Starts a particle system at one point and moves it to another over the given time, then
    /// stops it so it returns to the pool once its particles die.
    /// </summary>
    public void AddParticleTrail(GameObject particleSystemPrefab, Vector3 from, Vector3 to, Transform parent, float time)
    {
        if (particleSystemPrefab == null)
        {
            return;
        }

        GameObject trail = ParticleSystemManager.Instance.StartSystem(particleSystemPrefab, from, Quaternion.identity, parent);
        iTween.MoveTo(trail, iTween.Hash("x", to.x, "y", to.y, "z", to.z, "time", time, "easetype", iTween.EaseType.easeInOutSine));
        ParticleSystemManager.Instance.StopSystem(trail, time);
    }

    public void SetActiveRecursivelyWithDelay(GameObject gameObjectToSet, float delay, bool value)
    {
        StartCoroutine(SetActiveRecursivelyCoroutine(gameObjectToSet, delay, value));
    }

    private IEnumerator SetActiveRecursivelyCoroutine(GameObject gameObjectToSet, float delay, bool value)
    {
        yield return new WaitForSeconds(delay);

        if (gameObjectToSet != null)
        {
            gameObjectToSet.SetActiveRecursively(value);
        }
    }

    #region Properties

    public RaycastHit[] RaycastHits
    {
        get { return m_hits; }
    }

    /// <summary>
    /// The object being dragged (customer, item, gesture button); null when nothing is.
    /// </summary>
    public Transform DraggingObject
    {
        get { return m_draggingObject; }
        set { m_draggingObject = value; }
    }

    /// <summary>
    /// While set, only this object takes clicks (the tutorial uses it).
    /// </summary>
    public Transform ClickTarget
    {
        get { return m_clickTarget; }
        set { m_clickTarget = value; }
    }

    /// <summary>
    /// While set, a dragged customer may only be dropped on this station (the tutorial uses it).
    /// </summary>
    public Transform DragTarget
    {
        get { return m_dragTarget; }
        set { m_dragTarget = value; }
    }

    #endregion
}
