/*
 * Converts objects to and from protobuf-net bytes through a memory stream.
 */
using System.IO;
using ProtoBuf;

/// <summary>
/// Protocol buffer bytes of the [ProtoContract] configs.
/// </summary>
public static class ProtobufHelper
{
    public static byte[] SerializeObject(object value)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            // NonGeneric serializes using the runtime type of value.
            Serializer.NonGeneric.Serialize(stream, value);
            return stream.ToArray();
        }
    }

    public static T DeserializeObject<T>(byte[] bytes)
    {
        using (MemoryStream stream = new MemoryStream(bytes))
        {
            return Serializer.Deserialize<T>(stream);
        }
    }
}
