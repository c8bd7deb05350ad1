// Stand-in for the Unity engine (UnityEngine): vectors, rotations, colours and Mathf.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;

        public float y;

        public Vector2(float _x, float _y)
        {
            this.x = _x;
            this.y = _y;
        }

        public override string ToString()
        {
            return string.Format("({0:0.0}, {1:0.0})", this.x, this.y);
        }
    }

    public struct Vector3
    {
        public float x;

        public float y;

        public float z;

        public Vector3(float _x, float _y, float _z)
        {
            this.x = _x;
            this.y = _y;
            this.z = _z;
        }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }

        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }

        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }

        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

        public float magnitude { get { return (float)Math.Sqrt(this.x * this.x + this.y * this.y + this.z * this.z); } }

        public static Vector3 operator +(Vector3 _a, Vector3 _b) { return new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z); }

        public static Vector3 operator -(Vector3 _a, Vector3 _b) { return new Vector3(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z); }

        public static Vector3 operator *(Vector3 _a, float _f) { return new Vector3(_a.x * _f, _a.y * _f, _a.z * _f); }

        public static Vector3 Cross(Vector3 _a, Vector3 _b)
        {
            return new Vector3(_a.y * _b.z - _a.z * _b.y, _a.z * _b.x - _a.x * _b.z, _a.x * _b.y - _a.y * _b.x);
        }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:0.###}, {1:0.###}, {2:0.###})", this.x, this.y, this.z);
        }
    }

    public struct Quaternion
    {
        public float x;

        public float y;

        public float z;

        public float w;

        public Quaternion(float _x, float _y, float _z, float _w)
        {
            this.x = _x;
            this.y = _y;
            this.z = _z;
            this.w = _w;
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        public static Quaternion operator *(Quaternion _a, Quaternion _b)
        {
            return new Quaternion(
                _a.w * _b.x + _a.x * _b.w + _a.y * _b.z - _a.z * _b.y,
                _a.w * _b.y + _a.y * _b.w + _a.z * _b.x - _a.x * _b.z,
                _a.w * _b.z + _a.z * _b.w + _a.x * _b.y - _a.y * _b.x,
                _a.w * _b.w - _a.x * _b.x - _a.y * _b.y - _a.z * _b.z);
        }

        public static Vector3 operator *(Quaternion _q, Vector3 _v)
        {
            Vector3 u = new Vector3(_q.x, _q.y, _q.z);
            Vector3 t = Vector3.Cross(u, _v) * 2f;
            return _v + t * _q.w + Vector3.Cross(u, t);
        }

        public static Quaternion Inverse(Quaternion _q)
        {
            return new Quaternion(-_q.x, -_q.y, -_q.z, _q.w);
        }

        public static Quaternion AngleAxis(float _angle, Vector3 _axis)
        {
            float half = _angle * Mathf.Deg2Rad * 0.5f;
            Vector3 n = _axis * (1f / _axis.magnitude);
            float s = (float)Math.Sin(half);
            return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
        }

        public static Quaternion Euler(float _x, float _y, float _z)
        {
            return AngleAxis(_y, Vector3.up) * AngleAxis(_x, new Vector3(1f, 0f, 0f)) * AngleAxis(_z, Vector3.forward);
        }

        public static Quaternion LookRotation(Vector3 _forward)
        {
            float yaw = (float)Math.Atan2(_forward.x, _forward.z) * Mathf.Rad2Deg;
            float pitch = -(float)Math.Atan2(_forward.y, Math.Sqrt(_forward.x * _forward.x + _forward.z * _forward.z)) * Mathf.Rad2Deg;
            return Euler(pitch, yaw, 0f);
        }
    }

    public struct Color
    {
        public float r;

        public float g;

        public float b;

        public float a;

        public Color(float _r, float _g, float _b, float _a = 1f)
        {
            this.r = _r;
            this.g = _g;
            this.b = _b;
            this.a = _a;
        }

        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }

        /// <summary>
        /// The comparison is exact. Unity's Color equality allows a tiny difference, so colours
        /// that nearly match are equal in Unity but unequal here.
        /// </summary>
        public static bool operator ==(Color _a, Color _b) { return _a.r == _b.r && _a.g == _b.g && _a.b == _b.b && _a.a == _b.a; }

        public static bool operator !=(Color _a, Color _b) { return !(_a == _b); }

        public override bool Equals(object _o) { return _o is Color && this == (Color)_o; }

        public override int GetHashCode() { return this.r.GetHashCode() ^ this.g.GetHashCode() ^ this.b.GetHashCode(); }

        public static implicit operator Color(Color32 _c)
        {
            return new Color(_c.r / 255f, _c.g / 255f, _c.b / 255f, _c.a / 255f);
        }

        public override string ToString()
        {
            // This prints bytes, giving RGBA(255, 255, 255, 255) for white. Unity's Color prints
            // floats to three places instead, as RGBA(1.000, 1.000, 1.000, 1.000).
            return ((Color32)this).ToString();
        }
    }

    public struct Color32
    {
        public byte r;

        public byte g;

        public byte b;

        public byte a;

        public Color32(byte _r, byte _g, byte _b, byte _a)
        {
            this.r = _r;
            this.g = _g;
            this.b = _b;
            this.a = _a;
        }

        public static implicit operator Color32(Color _c)
        {
            return new Color32(ToByte(_c.r), ToByte(_c.g), ToByte(_c.b), ToByte(_c.a));
        }

        private static byte ToByte(float _f)
        {
            return (byte)Math.Round(Mathf.Clamp01(_f) * 255f);
        }

        public override string ToString()
        {
            return string.Format("RGBA({0}, {1}, {2}, {3})", this.r, this.g, this.b, this.a);
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180.0);

        public const float Rad2Deg = (float)(180.0 / Math.PI);

        public static float Clamp(float _v, float _min, float _max)
        {
            return _v < _min ? _min : (_v > _max ? _max : _v);
        }

        public static float Clamp01(float _v)
        {
            return Clamp(_v, 0f, 1f);
        }

        public static float Max(float _a, float _b)
        {
            return Math.Max(_a, _b);
        }

        public static float Min(float _a, float _b)
        {
            return Math.Min(_a, _b);
        }
    }
}
