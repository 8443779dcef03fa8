/*
 * Base component that exposes active and pause flags for subclasses to set, and a per-object time
 * scale read by both properties and changed only through SetTimeScale.
 */
using UnityEngine;

[AddComponentMenu( "Stage/baseObject" )]
public class baseObject : MonoBehaviour
{
	protected bool						m_isActive = false;
	public bool isActive { get { return m_isActive; } }

	protected bool						m_isPause = false;
	public bool isPause { get { return m_isPause; } }

	private float						m_timeScale = 1.0f;
    public float timeScale { get { return m_timeScale; } }
    public float currentTimeScale { get { return m_timeScale; } }
    public virtual void SetTimeScale(float time)
    {
        m_timeScale = time;
    }
}
