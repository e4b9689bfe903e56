// Stands in for the TextureScale utility script: resizes a Texture2D's pixels in place with
// bilinear filtering.
using UnityEngine;

public static class TextureScale
{
    /// <summary>
    /// Each new pixel samples the old image at the same relative position (pixel centres lined
    /// up), blending the four nearest old pixels. Edges are clamped.
    /// </summary>
    public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
    {
        int oldWidth = tex.width;
        int oldHeight = tex.height;
        Color[] oldPixels = tex.GetPixels();
        Color[] newPixels = new Color[newWidth * newHeight];

        float ratioX = (float) oldWidth / newWidth;
        float ratioY = (float) oldHeight / newHeight;
        for (int y = 0; y < newHeight; y++) {
            float sourceY = Mathf.Clamp((y + 0.5f) * ratioY - 0.5f, 0f, oldHeight - 1);
            int y0 = (int) sourceY;
            int y1 = Mathf.Min(y0 + 1, oldHeight - 1);
            float fy = sourceY - y0;
            for (int x = 0; x < newWidth; x++) {
                float sourceX = Mathf.Clamp((x + 0.5f) * ratioX - 0.5f, 0f, oldWidth - 1);
                int x0 = (int) sourceX;
                int x1 = Mathf.Min(x0 + 1, oldWidth - 1);
                float fx = sourceX - x0;
                Color top = Mix(oldPixels[y1 * oldWidth + x0], oldPixels[y1 * oldWidth + x1], fx);
                Color bottom = Mix(oldPixels[y0 * oldWidth + x0], oldPixels[y0 * oldWidth + x1], fx);
                newPixels[y * newWidth + x] = Mix(bottom, top, fy);
            }
        }

        tex.Resize(newWidth, newHeight);
        tex.SetPixels(newPixels);
        tex.Apply();
    }

    private static Color Mix(Color a, Color b, float t)
    {
        return new Color(a.r + (b.r - a.r) * t,
                         a.g + (b.g - a.g) * t,
                         a.b + (b.b - a.b) * t,
                         a.a + (b.a - a.a) * t);
    }
}
