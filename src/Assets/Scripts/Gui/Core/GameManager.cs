/*
 * Keeps the current World and a pause-effects flag in a singleton component. Assigning a different
 * World instance raises OnWorldChanged with the new value; assigning the same reference raises
 * nothing.
 */
using System;
using UnityEngine;

public class World
{
}

public class GameManager : SingletonMonoBehaviour<GameManager>
{
    private World world;

    public bool PauseWindowEffects;

    public event Action<World> OnWorldChanged;

    public World World
    {
        get
        {
            return this.world;
        }
        set
        {
            // World overloads no operators, so this compares references.
            if (this.world != value)
            {
                this.world = value;
                if (this.OnWorldChanged != null)
                {
                    this.OnWorldChanged(value);
                }
            }
        }
    }

    public void SetPauseWindowEffects(bool _isEnabled)
    {
        this.PauseWindowEffects = _isEnabled;
    }
}
