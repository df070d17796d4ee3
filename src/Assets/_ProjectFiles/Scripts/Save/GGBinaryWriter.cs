/*
 * Wraps a BinaryWriter so save objects can write primitives, strings, vectors and string lists in
 * the layout GGBinaryReader reads back. It either opens a file itself or takes a writer over
 * another stream; Save flushes, and Dispose closes the writer together with its stream.
 */
using System.IO;
using System;
using System.Collections.Generic;
using UnityEngine;


public class GGBinaryWriter : IDisposable
{
    public BinaryWriter writer;

    public GGBinaryWriter(string path)
    {
        writer = new BinaryWriter(File.Open(path, FileMode.Create));
    }

    public GGBinaryWriter(BinaryWriter writer)
    {
        this.writer = writer;
    }

    public void Dispose()
    {
        writer.Close();
        writer = null;
    }

    /// <summary>
    /// The list layout is a zero marker byte, an Int32 count, then each string length-prefixed; for
    /// example, ["a","b"] takes 1 + 4 + 2 + 2 = 9 bytes.
    /// </summary>
    public void Write(List<string> data)  {
        Write ((SByte)0);
        Write (data.Count);

        foreach (var cur in data) {
            Write (cur);
        }
    }

    public void Write(Vector3 data) {
        Write (data.x);
        Write (data.y);
        Write (data.z);
    }

    public void Write(SByte data) {
        writer.Write(data);
    }

    public void Write(string data) {
        writer.Write(data);
    }

    public void Write(float data) {
        writer.Write(data);
    }

    public void Write(long data) {
        writer.Write(data);
    }

    public void Write(ulong data) {
        writer.Write(data);
    }

    public void Write(Int32 data) {
        writer.Write(data);
    }

    public void Write(bool data) {
        writer.Write(data);
    }

    /// <summary>
    /// The flag has no effect here; flushing makes every written byte reach the stream before a
    /// caller reads it back.
    /// </summary>
    public void Save(bool sequential)
    {
        writer.Flush();
    }
}
