/*
 * Extension methods that turn an object into a BinaryFormatter byte array and back; null input
 * gives null output in both directions. Deserialize copies the bytes into a stream, rewinds it,
 * reads one object and casts it to T.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Utils
{
    public static class ObjectSerializationExtension
    {
        public static byte[] SerializeToByteArray(this object obj)
        {
            if (obj == null)
            {
                return null;
            }
            var bf = new BinaryFormatter();
            using (var ms = new MemoryStream())
            {
                bf.Serialize(ms, obj);
                return ms.ToArray();
            }
        }

        public static T Deserialize<T>(this byte[] byteArray) where T : class
        {
            if (byteArray == null)
            {
                return null;
            }
            using (var memStream = new MemoryStream())
            {
                var binForm = new BinaryFormatter();
                memStream.Write(byteArray, 0, byteArray.Length);
                // Without the rewind, the read would start at the end of the bytes just written.
                memStream.Seek(0, SeekOrigin.Begin);
                var obj = (T)binForm.Deserialize(memStream);
                return obj;
            }
        }
    }
}
