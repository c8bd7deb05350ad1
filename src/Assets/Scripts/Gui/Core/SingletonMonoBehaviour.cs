/*
 * Awake stores the component most recently woken as Instance, then calls singletonAwake; a later
 * instance replaces an earlier one.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
{
    public static T Instance;

    protected void Awake()
    {
        SingletonMonoBehaviour<T>.Instance = (T)this;
        this.singletonAwake();
    }

    protected virtual void singletonAwake()
    {
    }
}
