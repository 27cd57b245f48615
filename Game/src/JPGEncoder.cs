/*
 * Turns Unity colours into JPEG bytes. The constructor stores the pixels. doEncoding packs them
 * into 8-bit RGB, top row first, and runs the StbImageWriteSharp JPEG writer. It then sets isDone,
 * so GetBytes returns null until then.
 */
using System.IO;
using UnityEngine;
using StbImageWriteSharp;

/// <summary>
/// Encodes a texture's pixels (bottom row first, as GetPixels gives them) as a JPEG file.
/// </summary>
public class JPGEncoder
{
    private Color[] mPixels;
    private int mWidth;
    private int mHeight;
    private float mQuality;
    private byte[] mBytes;

    public bool isDone = false;

    public JPGEncoder(Color[] pixels, int width, int height, float quality)
    {
        mPixels = pixels;
        mWidth = width;
        mHeight = height;
        mQuality = quality;
    }

    public void doEncoding()
    {
        byte[] rgb = new byte[mWidth * mHeight * 3];
        for (int y = 0; y < mHeight; y++)
        {
            for (int x = 0; x < mWidth; x++)
            {
                // Rows are read in reverse: with height 4, output row 0 takes source row 3, which
                // is the top of a bottom-first image.
                Color color = mPixels[(mHeight - 1 - y) * mWidth + x];
                int i = (y * mWidth + x) * 3;
                // Clamping keeps out-of-range colours in bounds, and the cast truncates, so 0.5
                // becomes 127.
                rgb[i] = (byte)(Mathf.Clamp01(color.r) * 255);
                rgb[i + 1] = (byte)(Mathf.Clamp01(color.g) * 255);
                rgb[i + 2] = (byte)(Mathf.Clamp01(color.b) * 255);
            }
        }
        MemoryStream stream = new MemoryStream();
        new ImageWriter().WriteJpg(rgb, mWidth, mHeight, ColorComponents.RedGreenBlue, stream, (int)mQuality);
        mBytes = stream.ToArray();
        isDone = true;
    }

    public byte[] GetBytes()
    {
        return mBytes;
    }
}
