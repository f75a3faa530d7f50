// Reads and writes protobuf-net messages as files.
using System;
using System.IO;
using ProtoBuf;
using UnityEngine;

public static class ProtobufHelper
{
    // Null when the file is missing or does not read as T.
    public static T DeSerializeProto<T>(string path) where T : class
    {
        try
        {
            using (var stream = File.OpenRead(path))
            {
                return Serializer.Deserialize<T>(stream);
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("Cannot read " + path + ": " + e.Message);
            return null;
        }
    }

    public static void SerializeToFile<T>(string path, T obj)
    {
        using (var stream = File.Create(path))
        {
            Serializer.Serialize(stream, obj);
        }
    }
}
