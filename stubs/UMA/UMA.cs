// Stand-in for UMA, the character mesh kit: an avatar's data with its dirty flags and DNA. A dirty avatar is
// rebuilt on the next frame: its flags clear and OnCharacterUpdated fires. No mesh is really generated.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UMA
{
    public class UMADynamicAvatar : MonoBehaviour
    {
        public UMAData umaData;
    }

    public class UMAData : MonoBehaviour
    {
        public bool isMeshDirty;

        public bool isShapeDirty;

        public bool isTextureDirty;

        public SkinnedMeshRenderer myRenderer;

        public event Action<UMAData> OnCharacterUpdated;

        private bool dirty;

        private readonly Dictionary<Type, object> dna = new Dictionary<Type, object>();

        public void Dirty()
        {
            this.dirty = true;
        }

        public void Dirty(bool _dna, bool _texture, bool _mesh)
        {
            this.isShapeDirty |= _dna;
            this.isTextureDirty |= _texture;
            this.isMeshDirty |= _mesh;
            this.dirty = true;
        }

        public T GetDna<T>() where T : new()
        {
            object d;
            if (!this.dna.TryGetValue(typeof(T), out d))
            {
                d = new T();
                this.dna[typeof(T)] = d;
            }
            return (T)d;
        }

        protected void Update()
        {
            if (!this.dirty)
            {
                return;
            }
            this.dirty = false;
            this.isMeshDirty = false;
            this.isShapeDirty = false;
            this.isTextureDirty = false;
            if (this.OnCharacterUpdated != null)
            {
                this.OnCharacterUpdated(this);
            }
        }
    }

    public class UMADnaHumanoid
    {
        public readonly float[] Values = new float[46];

        public void SetValue(int _index, float _value)
        {
            this.Values[_index] = _value;
        }
    }
}
