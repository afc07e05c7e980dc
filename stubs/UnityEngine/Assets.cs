// Stand-in for the Unity engine (not the engine): textures with real pixels (nothing is drawn), sprites,
// sound clips measured from their WAV header, and loading them from files.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Textures keep their pixels as 32-bit RGBA whatever format they are given, with a single
    /// level, so mipmap flags and levels are ignored; unlike Unity, nothing is uploaded to a
    /// graphics device.
    /// </summary>
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, MOD = 12, MPEG = 13, OGGVORBIS = 14, WAV = 20 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; }
    }

    public class Texture2D : Texture
    {
        Color32[] m_pixels;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            Resize(width, height);
            this.format = format;
        }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap) { }
        public TextureFormat format { get; private set; }
        /// <summary>
        /// Always 1 here, unlike Unity, where a texture made with mipmaps reports its whole chain.
        /// </summary>
        public int mipmapCount { get { return 1; } }

        public bool Resize(int w, int h)
        {
            width = Math.Max(0, w); height = Math.Max(0, h);
            m_pixels = new Color32[width * height];
            return true;
        }
        public bool Resize(int w, int h, TextureFormat format, bool hasMipMap) { this.format = format; return Resize(w, h); }

        int Index(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Repeat) { x = ((x % width) + width) % width; y = ((y % height) + height) % height; }
            else { x = Mathf.Clamp(x, 0, width - 1); y = Mathf.Clamp(y, 0, height - 1); }
            return y * width + x;
        }
        public Color GetPixel(int x, int y) { return width == 0 || height == 0 ? Color.clear : (Color)m_pixels[Index(x, y)]; }
        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            m_pixels[y * width + x] = color;
        }
        public Color GetPixelBilinear(float u, float v)
        {
            if (width == 0 || height == 0) return Color.clear;
            float fx = u * width - 0.5f, fy = v * height - 0.5f;
            int x0 = (int)Math.Floor(fx), y0 = (int)Math.Floor(fy);
            float tx = fx - x0, ty = fy - y0;
            var bottom = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
            var top = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
            return Color.Lerp(bottom, top, ty);
        }
        public Color[] GetPixels() { return m_pixels.Select(p => (Color)p).ToArray(); }
        public Color[] GetPixels(int miplevel) { return GetPixels(); }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) result[j * blockWidth + i] = GetPixel(x + i, y + j);
            return result;
        }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight, int miplevel) { return GetPixels(x, y, blockWidth, blockHeight); }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel) { SetPixels(x, y, blockWidth, blockHeight, colors); }
        public void SetPixels(Color[] colors) { for (int i = 0; i < Math.Min(colors.Length, m_pixels.Length); i++) m_pixels[i] = colors[i]; }
        public void SetPixels(Color[] colors, int miplevel) { SetPixels(colors); }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }
        public Color32[] GetPixels32() { return (Color32[])m_pixels.Clone(); }
        public Color32[] GetPixels32(int miplevel) { return GetPixels32(); }
        public void SetPixels32(Color32[] colors) { Array.Copy(colors, m_pixels, Math.Min(colors.Length, m_pixels.Length)); }
        public void SetPixels32(Color32[] colors, int miplevel) { SetPixels32(colors); }
        /// <summary>
        /// Does nothing here; Unity uploads the changed pixels to the GPU, while the stub's pixel
        /// calls already change the stored array.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        /// <summary>
        /// Always four bytes per pixel in r, g, b, a order, unlike Unity, which returns the data in
        /// the texture's own format.
        /// </summary>
        public byte[] GetRawTextureData() { return m_pixels.SelectMany(p => new[] { p.r, p.g, p.b, p.a }).ToArray(); }
        /// <summary>
        /// Reads four bytes per pixel whatever the format and stops quietly where the data runs
        /// short; Unity reads the texture's own format and raises an error on too little data.
        /// </summary>
        public void LoadRawTextureData(byte[] data)
        {
            for (int i = 0; i < m_pixels.Length && i * 4 + 3 < data.Length; i++)
                m_pixels[i] = new Color32(data[i * 4], data[i * 4 + 1], data[i * 4 + 2], data[i * 4 + 3]);
        }

        /// <summary>Reads the PNG or JPEG header for the size and leaves a blank texture of that size.</summary>
        public bool LoadImage(byte[] data)
        {
            // Unlike Unity, which decodes the pixels and may change the format, the stub keeps its
            // format and leaves every pixel cleared.
            int w, h;
            if (!ImageSize(data, out w, out h)) return false;
            Resize(w, h);
            return true;
        }
        public bool LoadImage(byte[] data, bool markNonReadable) { return LoadImage(data); }
        /// <summary>
        /// Gives only a 33-byte PNG header carrying the size, and EncodeToJPG gives the same PNG
        /// bytes; Unity encodes the pixels in each format.
        /// </summary>
        public byte[] EncodeToPNG() { return BlankPng(width, height); }
        public byte[] EncodeToJPG() { return BlankPng(width, height); }

        internal static bool ImageSize(byte[] data, out int w, out int h)
        {
            w = h = 0;
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                return true;
            }
            if (data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length)
                {
                    if (data[i] != 0xFF) { i++; continue; }
                    int marker = data[i + 1];
                    int len = (data[i + 2] << 8) | data[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = (data[i + 5] << 8) | data[i + 6];
                        w = (data[i + 7] << 8) | data[i + 8];
                        return true;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }

        /// <summary>The header of a PNG of the given size (enough for a reader of sizes).</summary>
        internal static byte[] BlankPng(int w, int h)
        {
            var b = new byte[33];
            new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' }.CopyTo(b, 0);
            b[16] = (byte)(w >> 24); b[17] = (byte)(w >> 16); b[18] = (byte)(w >> 8); b[19] = (byte)w;
            b[20] = (byte)(h >> 24); b[21] = (byte)(h >> 16); b[22] = (byte)(h >> 8); b[23] = (byte)h;
            b[24] = 8; b[25] = 6;
            return b;
        }
        /// <summary>
        /// Makes a new texture on every access, where Unity returns one shared built-in texture.
        /// </summary>
        public static Texture2D whiteTexture { get { var t = new Texture2D(4, 4); t.SetPixels(Enumerable.Repeat(Color.white, 16).ToArray()); return t; } }
        public static Texture2D blackTexture { get { var t = new Texture2D(4, 4); t.SetPixels(Enumerable.Repeat(Color.black, 16).ToArray()); return t; } }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public static RenderTexture active { get; set; }
    }

    public enum SpriteMeshType { FullRect = 0, Tight = 1 }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect { get { return rect; } }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Vector4 border { get; private set; }
        /// <summary>
        /// Always centred at the origin whatever the pivot; in Unity a sprite's bounds lie relative
        /// to its pivot.
        /// </summary>
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) { return Create(texture, rect, pivot, pixelsPerUnit); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) { return Create(texture, rect, pivot, pixelsPerUnit); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            var s = Create(texture, rect, pivot, pixelsPerUnit); s.border = border; return s;
        }
    }

    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
        public bool Contains(Vector3 p) { var a = min; var b = max; return p.x >= a.x && p.x <= b.x && p.y >= a.y && p.y <= b.y && p.z >= a.z && p.z <= b.z; }
    }

    public sealed class AudioClip : Object
    {
        float m_length;
        int m_frequency = 44100, m_channels = 1;
        /// <summary>A download still under way: the clip takes its sound from it when it is done.</summary>
        internal WWW m_source;
        void Fill()
        {
            if (m_source == null || !m_source.isDone) return;
            var loaded = FromBytes(name, m_source.bytes);
            m_source = null;
            m_length = loaded.m_length; m_frequency = loaded.m_frequency; m_channels = loaded.m_channels;
        }
        public float length { get { Fill(); return m_length; } private set { m_length = value; } }
        public int samples { get { return (int)(length * frequency); } }
        public int frequency { get { Fill(); return m_frequency; } private set { m_frequency = value; } }
        public int channels { get { Fill(); return m_channels; } private set { m_channels = value; } }
        public bool isReadyToPlay { get { Fill(); return m_source == null; } }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0, channels = channels, frequency = frequency };
        }
        /// <summary>A clip whose length comes from the WAV header of the bytes (0 for anything else).</summary>
        public static AudioClip FromBytes(string name, byte[] data)
        {
            var clip = new AudioClip { name = name };
            if (data != null && data.Length >= 44 && data[0] == 'R' && data[1] == 'I' && data[2] == 'F' && data[3] == 'F')
            {
                int pos = 12, byteRate = 0;
                while (pos + 8 <= data.Length)
                {
                    var id = System.Text.Encoding.ASCII.GetString(data, pos, 4);
                    int size = BitConverter.ToInt32(data, pos + 4);
                    if (id == "fmt ")
                    {
                        clip.m_channels = BitConverter.ToInt16(data, pos + 10);
                        clip.m_frequency = BitConverter.ToInt32(data, pos + 12);
                        byteRate = BitConverter.ToInt32(data, pos + 16);
                    }
                    if (id == "data") { clip.m_length = byteRate > 0 ? (float)size / byteRate : 0; break; }
                    pos += 8 + size + (size & 1);
                }
            }
            return clip;
        }
        public bool LoadAudioData() { return true; }
        public bool UnloadAudioData() { return true; }
    }

    internal static class EngineFiles
    {
        /// <summary>Loads a file as the asked asset type: text, texture, sprite or sound.</summary>
        internal static Object Load(string file, Type type, string name)
        {
            var bytes = File.ReadAllBytes(file);
            var ext = Path.GetExtension(file).ToLowerInvariant();
            if (ext == ".png" || ext == ".jpg")
            {
                var tex = new Texture2D(2, 2) { name = name };
                tex.LoadImage(bytes);
                if (type == typeof(Sprite)) return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                return type.IsAssignableFrom(typeof(Texture2D)) ? tex : null;
            }
            if (ext == ".wav" || ext == ".mp3")
                return type.IsAssignableFrom(typeof(AudioClip)) ? AudioClip.FromBytes(name, bytes) : null;
            return type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(bytes, name) : null;
        }
    }
}
