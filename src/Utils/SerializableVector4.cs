/*
 * Serializable holder of four floats for Vector4 values. Implicit conversions copy x, y, z and w
 * in each direction, so it can be used wherever a Vector4 is expected.
 */
namespace Utils
{
    using UnityEngine;
    using System;

    [Serializable]
    public class SerializableVector4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public SerializableVector4(float rX, float rY, float rZ, float rW)
        {
            x = rX;
            y = rY;
            z = rZ;
            w = rW;
        }

        public override string ToString()
        {
            // Prints, e.g., [1, 2, 3, 4] for components 1, 2, 3 and 4.
            return String.Format("[{0}, {1}, {2}, {3}]", x, y, z, w);
        }

        public static implicit operator UnityEngine.Vector4(SerializableVector4 rValue)
        {
            return new Vector4(rValue.x, rValue.y, rValue.z, rValue.w);
        }

        public static implicit operator SerializableVector4(Vector4 rValue)
        {
            return new SerializableVector4(rValue.x, rValue.y, rValue.z, rValue.w);
        }
    };
}
