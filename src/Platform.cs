/*
 * Adjusts a transform's local scale and position per platform: Setup picks the active PlatformData
 * for the current platform and applies its overrides once. Awake and the localScale getter both
 * run Setup lazily, guarded by m_isSetup, so whichever comes first does the work.
 */
using UnityEngine;
using System;

/// <summary>
/// Add one of these components to objects that will need to vary
/// according to the platform being used.
/// </summary>
public class Platform : MonoBehaviour {

    public enum PlatformType {
        Desktop,
        iOS_480x320,
        iOS_960x640,
        iOS_1024x768,
    }

    /// <summary>
    /// Serializable so each platform's settings are editable as nested fields in the Inspector.
    /// </summary>
    [Serializable]
    public class PlatformData {
        public bool                 m_active = false;

        public bool                 m_overrideLocalPosition = false;
        public bool                 m_overrideLocalScale = false;

        public Vector3              m_localPosition = Vector3.zero;
        public Vector3              m_localScale = Vector3.one;
    }
    public PlatformData		m_desktop;
    public PlatformData     m_iOS_480x320;
    public PlatformData     m_iOS_960x640;
    public PlatformData     m_iOS_1024x768;
    private PlatformData    m_platform;
    private bool            m_isSetup = false;

	// Use this for initialization
	public void Awake () {
        if( !m_isSetup) Setup();
	}

    public void OnDestroy() {
        m_desktop = null;
        m_iOS_480x320 = null;
        m_iOS_960x640 = null;
        m_iOS_1024x768 = null;
        m_platform = null;
    }

    private void Setup() {
        if( m_isSetup ) return;
        m_isSetup = true;

        PlatformType platformType = GetPlatformType();

        m_platform = null;
        switch( platformType ) {
            case PlatformType.Desktop:
                // An entry with m_active false leaves m_platform null, so the transform keeps its
                // authored values and localScale reports them.
                if( m_desktop.m_active ) m_platform = m_desktop;
                break;
            case PlatformType.iOS_480x320:
                if( m_iOS_480x320.m_active ) m_platform = m_iOS_480x320;
                break;
            case PlatformType.iOS_960x640:
                if( m_iOS_960x640.m_active ) m_platform = m_iOS_960x640;
                break;
            case PlatformType.iOS_1024x768:
                if( m_iOS_1024x768.m_active ) m_platform = m_iOS_1024x768;
                break;
        }

        if( m_platform != null ) {
            // Each override flag is independent; either, both or neither may be applied.
            if( m_platform.m_overrideLocalScale ) transform.localScale = m_platform.m_localScale;
            if( m_platform.m_overrideLocalPosition ) transform.localPosition = m_platform.m_localPosition;
        }
    }

    public Vector3 localScale {
        get {
            if( !m_isSetup ) Setup();
            // With no active override, returns the transform's current scale; otherwise returns
            // the stored override scale.
            if( m_platform == null || !m_platform.m_overrideLocalScale ) {
                return transform.localScale;
            }
            return m_platform.m_localScale;
        }
    }

    /// <summary>
    /// Returns Desktop unconditionally, so as written only m_desktop can take effect.
    /// </summary>
    public static PlatformType GetPlatformType() {
        return PlatformType.Desktop;
    }
} // public class Platform
