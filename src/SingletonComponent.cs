/*
 * Keeps one static Instance per subclass type. Awake registers the component through Setup, and
 * OnDestroy clears it through Clear only if it is still the registered one. Subclasses that
 * override Awake or OnDestroy must call the base method.
 */
using UnityEngine;

public abstract class SingletonComponent<T> : SingletonComponent where T : MonoBehaviour
{
    static private T instance;

    static public T Instance
    {
        get { return instance; }
    }

    public override void Setup()
    {
        if (instance != this)
        {
            instance = this as T;
        }
    }

    public override void Clear()
    {
        // Leaves a newer registration in place when an older copy is destroyed.
        if (instance == this)
        {
            instance = null;
        }
    }
}

public abstract class SingletonComponent : MonoBehaviour
{
    protected virtual void Awake()
    {
        Setup();
    }

    protected virtual void OnDestroy()
    {
        Clear();
    }

    public abstract void Setup();
    public abstract void Clear();
}
