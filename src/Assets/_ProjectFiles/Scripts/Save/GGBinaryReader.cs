/**
 * Reader that's responsible for loading binary saves.
 */

using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Reads values back in the order and encoding that BinaryWriter and GGBinaryWriter wrote them, so
/// callers must request types in the same sequence the data was written.
/// </summary>
public class GGBinaryReader : IDisposable
{
    private BinaryReader reader;

    public GGBinaryReader(string path)
    {
        reader = new BinaryReader(File.Open(path, FileMode.Open));
    }

    public GGBinaryReader(byte[] data)
    {
        reader = new BinaryReader(new MemoryStream(data));
    }

    /// <summary>
    /// Picks the read by comparing typeof(T) with each supported type; the double cast through
    /// object boxes the value so it can be returned as T. Types outside the list, such as byte or
    /// double, throw.
    /// </summary>
    public T Read<T>()
    {
        Type type = typeof(T);

        if (type == typeof(int))
        {
            return (T)(object)reader.ReadInt32();
        }
        if (type == typeof(long))
        {
            return (T)(object)reader.ReadInt64();
        }
        if (type == typeof(ulong))
        {
            return (T)(object)reader.ReadUInt64();
        }
        if (type == typeof(float))
        {
            return (T)(object)reader.ReadSingle();
        }
        if (type == typeof(string))
        {
            return (T)(object)reader.ReadString();
        }
        if (type == typeof(bool))
        {
            return (T)(object)reader.ReadBoolean();
        }
        // A Vector3 is three consecutive Singles in x, y, z order, 12 bytes in all.
        if (type == typeof(Vector3))
        {
            float e1 = reader.ReadSingle();
            float e2 = reader.ReadSingle();
            float e3 = reader.ReadSingle();
            return (T)(object)new Vector3(e1, e2, e3);
        }

        throw new NotImplementedException("Cannot read type " + type + ". It's not yet implemented.");
    }

    public List<T> ReadList<T>()
    {
        var list = new List<T>();

        // Skips the marker byte written before each list; without this the count would be read one
        // byte off.
        reader.ReadByte();

        int size = reader.ReadInt32();
        for (int i = 0; i < size; i++)
        {
            var cur = Read<T>();
            list.Add(cur);
        }

        return list;
    }

    /// <summary>
    /// Closing also closes the underlying file or memory stream, so the reader cannot be used
    /// afterwards.
    /// </summary>
    public void Dispose()
    {
        reader.Close();
        reader = null;
    }
}
