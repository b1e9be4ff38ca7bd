// Stand-in for zzTransparencyCapture (transparent screenshots): a renderer's job, so it writes a blank 1x1 transparent PNG under the name.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

public static class zzTransparencyCapture
{
    public static void captureScreenshot(string file)
    {
        byte[] pixels;
        using (var ms = new MemoryStream())
        {
            using (var z = new ZLibStream(ms, CompressionLevel.Optimal, true))
                z.Write(new byte[] { 0, 0, 0, 0, 0 }, 0, 5); // filter byte, then one RGBA pixel (0, 0, 0, 0)
            pixels = ms.ToArray();
        }
        using (var png = new MemoryStream())
        {
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            Chunk(png, "IHDR", new byte[] { 0, 0, 0, 1, 0, 0, 0, 1, 8, 6, 0, 0, 0 }); // 1x1, 8 bits, RGBA
            Chunk(png, "IDAT", pixels);
            Chunk(png, "IEND", new byte[0]);
            File.WriteAllBytes(file, png.ToArray());
        }
    }

    static void Chunk(Stream s, string type, byte[] data)
    {
        byte[] typeBytes = Encoding.ASCII.GetBytes(type);
        BigEndian(s, (uint)data.Length);
        s.Write(typeBytes, 0, 4);
        s.Write(data, 0, data.Length);
        uint crc = 0xFFFFFFFF;
        foreach (byte[] part in new[] { typeBytes, data })
            foreach (byte b in part)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
        BigEndian(s, crc ^ 0xFFFFFFFF);
    }

    static void BigEndian(Stream s, uint v)
    {
        s.Write(new byte[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4);
    }
}
