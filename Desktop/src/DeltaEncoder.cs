/*
 * Undoes delta encoding by replacing each 8-, 16- or 32-bit element with the running sum of itself
 * and all earlier elements, either in place in a MemoryStream's buffer or streamed through
 * 4096-byte chunks. It also reorders 16-bit data stored as three consecutive planes into
 * interleaved triples, in memory or by rewriting a file. Every method relies on
 * SceneNode2.SampleBuffer's Shorts and Ints reading the array assigned to Bytes.
 */
using System;
using System.IO;
using BimServer.Rendering.DCCommon;

internal static class DeltaEncoder
{
    public static void UndoDeltaInPlace(MemoryStream stream, DeltaEncodingType encoding)
    {
        SceneNode2.SampleBuffer buffer = new SceneNode2.SampleBuffer();
        // GetBuffer exposes the backing array, which can be longer than Length, so each loop is
        // bounded by Length and decoded values overwrite encoded ones directly.
        buffer.Bytes = stream.GetBuffer();
        switch (encoding)
        {
            // Encodings other than the three delta widths leave the data unchanged.
            default:
                return;
            case DeltaEncodingType.Delta8:
                {
                    for (int i = 1; i < stream.Length; i++)
                    {
                        // Each byte adds the already decoded previous byte, wrapping mod 256:
                        // encoded 5, 1, 255 decode to 5, 6, 5.
                        buffer.Bytes[i] = (byte)(buffer.Bytes[i] + buffer.Bytes[i - 1]);
                    }
                    return;
                }
            case DeltaEncodingType.Delta16:
                {
                    int j;
                    // The element count is Length/2, so a trailing odd byte is left as is; sums
                    // wrap at 16 bits.
                    for (j = 1; j < stream.Length / 2; j++)
                    {
                        buffer.Shorts[j] = (short)(buffer.Shorts[j] + buffer.Shorts[j - 1]);
                    }
                    return;
                }
            case DeltaEncodingType.Delta32:
                {
                    int j;
                    for (j = 1; j < stream.Length / 4; j++)
                    {
                        buffer.Ints[j] += buffer.Ints[j - 1];
                    }
                    return;
                }
        }
    }

    public static void DecodeDeltaStream(Stream input, Stream output, DeltaEncodingType encoding)
    {
        SceneNode2.SampleBuffer buffer = new SceneNode2.SampleBuffer();
        buffer.Bytes = new byte[4096];
        // The running sum lives outside the read loop so decoding carries across chunk boundaries;
        // storing only its low 8, 16 or 32 bits matches per-element wrapping.
        int sum = 0;
        // Starting at 1 enters the loop; the final Read of 0 writes nothing and ends it.
        int read = 1;
        byte[] bytes = buffer.Bytes;
        short[] shorts = buffer.Shorts;
        int[] ints = buffer.Ints;
        while (read > 0)
        {
            read = input.Read(buffer.Bytes, 0, buffer.Bytes.Length);
            switch (encoding)
            {
                case DeltaEncodingType.Delta8:
                    {
                        for (int i = 0; i < read; i++)
                        {
                            sum += bytes[i];
                            bytes[i] = (byte)sum;
                        }
                        break;
                    }
                case DeltaEncodingType.Delta16:
                    {
                        int count = read / 2;
                        for (int i = 0; i < count; i++)
                        {
                            sum += shorts[i];
                            shorts[i] = (short)sum;
                        }
                        break;
                    }
                case DeltaEncodingType.Delta32:
                    {
                        int count = read / 4;
                        for (int i = 0; i < count; i++)
                        {
                            sum += ints[i];
                            ints[i] = sum;
                        }
                        break;
                    }
            }
            // Data in any other encoding is copied through unchanged.
            output.Write(buffer.Bytes, 0, read);
        }
    }

    /// <summary>
    /// Rewrites three consecutive planes of count/3 shorts as triples in the stream's own buffer:
    /// a0 a1 b0 b1 c0 c1 becomes a0 b0 c0 a1 b1 c1.
    /// </summary>
    public static void UnpackInterleaved(MemoryStream stream)
    {
        SceneNode2.SampleBuffer source = new SceneNode2.SampleBuffer();
        source.Bytes = stream.GetBuffer();
        short[] sourceShorts = source.Shorts;
        SceneNode2.SampleBuffer target = new SceneNode2.SampleBuffer();
        target.Bytes = new byte[stream.Length];
        short[] targetShorts = target.Shorts;
        int count = (int)stream.Length / 2;
        for (int i = 0; i < count; i += 3)
        {
            targetShorts[i] = sourceShorts[i / 3];
            targetShorts[i + 1] = sourceShorts[i / 3 + count / 3];
            targetShorts[i + 2] = sourceShorts[i / 3 + count / 3 * 2];
        }
        // The result is built in a separate array, since writing in place would overwrite plane
        // values still to be read, and then copied back over Length bytes.
        Buffer.BlockCopy(targetShorts, 0, sourceShorts, 0, (int)stream.Length);
    }

    /// <summary>
    /// Streams the same plane-to-triple reordering on disk: the file moves to a temporary name,
    /// three readers start at its first, second and third thirds, and each round writes one short
    /// from each reader in turn.
    /// </summary>
    public static void InterleaveFiles(string path)
    {
        string tempPath = path + StringResolver.GetString(1490412387);
        File.Move(path, tempPath);
        using (FileStream fileStream = File.Create(path))
        {
            Stream[] inputs = new Stream[3];
            SceneNode2.SampleBuffer[] chunks = new SceneNode2.SampleBuffer[3];
            for (int i = 0; i < 3; i++)
            {
                inputs[i] = File.OpenRead(tempPath);
                inputs[i].Seek(inputs[i].Length * i / 3, SeekOrigin.Begin);
                chunks[i] = new SceneNode2.SampleBuffer();
                chunks[i].Bytes = new byte[4096];
            }
            SceneNode2.SampleBuffer combined = new SceneNode2.SampleBuffer();
            combined.Bytes = new byte[12288];
            int read = 1;
            while (read > 0)
            {
                for (int j = 0; j < 3; j++)
                {
                    // Only the count from the last reader, the one at the final third, survives;
                    // it sizes all three chunks and ends the loop.
                    read = inputs[j].Read(chunks[j].Bytes, 0, chunks[j].Bytes.Length);
                }
                int index = 0;
                for (int k = 0; k < read / 2; k++)
                {
                    for (int part = 0; part < 3; part++)
                    {
                        combined.Shorts[index++] = chunks[part].Shorts[k];
                    }
                }
                // read/2 triples of 2-byte shorts make read*3 bytes.
                fileStream.Write(combined.Bytes, 0, read * 3);
            }
            foreach (Stream stream in inputs)
            {
                stream.Dispose();
            }
        }
        // The temporary file is deleted only after the readers and the new file are closed.
        File.Delete(tempPath);
    }
}
