/*
 * Keeps one live instance per concrete subclass T, since the static field is separate for each
 * closed generic type. The first instance to wake claims the slot and may survive scene loads;
 * later copies destroy their own GameObject; OnDestroy frees the slot.
 */
using UnityEngine;

public abstract class SingleMonoBehaviour<T> : MonoBehaviour where T : SingleMonoBehaviour<T>
{
	[SerializeField]
	private bool m_dontDestroyOnLoad = true;

	private static SingleMonoBehaviour<T> m_singleton = null;
	
	protected SingleMonoBehaviour()
	{
	}

    protected virtual void Awake()
	{
        if (m_singleton == null)
        {
            m_singleton = this;
            if (m_dontDestroyOnLoad)
            {
                DontDestroyOnLoad(gameObject);
            }

			SingletonAwake();
        }
        else
        {
            // for cross-scene static instance
            // use the 1st instance view all scene
            DestroyImmediate(gameObject);
        }
	}

	protected virtual void SingletonAwake()
	{
	}

	public static T singleton
	{
		get
		{
			// Null until an instance has woken, and again after it is destroyed.
			return m_singleton as T;
		}
	}

	protected virtual void OnDestroy()
	{
		// The check stops a destroyed duplicate from clearing the live instance's slot.
		if ( m_singleton == this)
		{
			m_singleton = null;
		}
	}
}
