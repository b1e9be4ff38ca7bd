// Stand-in for zzTransparencyCapture (transparent screenshots): a renderer's job, so it writes a blank 1x1 transparent PNG under the name.
using System;
using System.IO;

public static class zzTransparencyCapture
{
    public static void captureScreenshot(string file)
    {
        File.WriteAllBytes(file, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR42mNgAAIAAAUAAen63NgAAAAASUVORK5CYII="));
    }
}
