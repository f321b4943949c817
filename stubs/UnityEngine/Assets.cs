// Stand-in for the Unity engine (UnityEngine): plain replacement so the game's scripts run without the engine.
// Asset types: Sprite, Texture2D (keeps its image bytes), and WWW over local files.
using System;
using System.IO;

namespace UnityEngine;

// A sprite's bounds come from its rect in pixels over pixelsPerUnit (100).
public class Sprite : Object {
    public Rect rect { get; private set; }
    public float pixelsPerUnit { get; } = 100f;
    public Bounds bounds {
        get {
            var s = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0.2f);
            return new Bounds(s);
        }
    }
    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
        new Sprite { rect = rect, nm = texture is null ? "" : texture.nm };
}

public class Texture : Object {
    internal int w, h;
    public int width => w;
    public int height => h;
}

public class Texture2D : Texture {
    byte[] data;
    public Texture2D(int width, int height) { w = width; h = height; }

    // Keeps the bytes; a PNG's size is read from its header.
    public bool LoadImage(byte[] bytes) {
        if (bytes == null || bytes.Length == 0) return false;
        data = (byte[])bytes.Clone();
        if (bytes.Length >= 24 && bytes[0] == 0x89 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G') { w = BE(bytes, 16); h = BE(bytes, 20); }
        return true;
    }
    public byte[] EncodeToPNG() => data != null ? (byte[])data.Clone() : Header();

    static int BE(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];

    // No pixels are kept: a texture without bytes encodes as a bare PNG header of its size.
    byte[] Header() {
        var b = new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, 0, 0, 0, 0, 0, 8, 6, 0, 0, 0 };
        for (int k = 0; k < 4; k++) { b[19 - k] = (byte)(w >> 8 * k); b[23 - k] = (byte)(h >> 8 * k); }
        return b;
    }
}

// Reads a local path or file:// URL at once; anything else ends with an error and a small blank texture.
public class WWW {
    Texture2D tex;
    public byte[] bytes { get; }
    public string error { get; }
    public bool isDone => true;

    public WWW(string url) {
        try {
            if (string.IsNullOrEmpty(url)) throw new ArgumentException("empty url");
            string path = url;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) path = Uri.UnescapeDataString(url.Substring(7));
            else if (url.Contains("://")) throw new InvalidOperationException("no network: cannot fetch " + url);
            bytes = File.ReadAllBytes(path);
        }
        catch (Exception e) { error = e.Message; bytes = new byte[0]; }
    }

    public Texture2D texture {
        get {
            if (tex is null) { tex = new Texture2D(8, 8); if (error == null) tex.LoadImage(bytes); }
            return tex;
        }
    }
}
