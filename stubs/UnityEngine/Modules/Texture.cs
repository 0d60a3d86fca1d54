// Stand-in for Unity's textures, render textures and sprites (pixels held in memory; nothing is rendered).
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }
    public enum FilterMode { Point = 0, Bilinear = 1 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public uint updateCount { get; protected set; }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// The depth argument is ignored in this stub, whereas Unity uses it to size the depth
        /// buffer.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public static RenderTexture active { get; set; }
    }

    // Pixels are RGBA bytes, rows bottom-up as in Unity.
    public class Texture2D : Texture
    {
        byte[] px;
        public TextureFormat format { get; private set; }

        /// <summary>
        /// The mipChain argument is ignored here and no mip levels exist, unlike Unity, which
        /// allocates a mip chain when it is true; pixels are kept as four bytes each whatever the
        /// format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { Resize(width, height); format = textureFormat; }

        void Resize(int w, int h) { width = w; height = h; px = new byte[w * h * 4]; }

        // Marks the CPU pixels as uploaded; there is no GPU copy to send them to.
        public void Apply() => updateCount++;

        // Copies the active render target; nothing is rendered, so the pixels read are opaque black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int tx = destX + x, ty = destY + y;
                    if (tx < 0 || ty < 0 || tx >= width || ty >= height) continue;
                    int i = (ty * width + tx) * 4;
                    px[i] = px[i + 1] = px[i + 2] = 0;
                    px[i + 3] = 255;
                }
        }

        // Takes the size and format of PNG or JPEG data (the pixels are not decoded: nothing draws them);
        // other data fails and leaves the 8x8 texture Unity shows for a bad image.
        public bool LoadImage(byte[] data)
        {
            bool png = data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
            int w = 0, h = 0;
            if (png) { w = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16)); h = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20)); }
            else if (data != null && data.Length > 3 && data[0] == 0xFF && data[1] == 0xD8)
                for (int i = 2; i + 9 < data.Length && data[i] == 0xFF; i += 2 + ((data[i + 2] << 8) | data[i + 3]))
                {
                    byte m = data[i + 1];
                    if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                    { h = (data[i + 5] << 8) | data[i + 6]; w = (data[i + 7] << 8) | data[i + 8]; break; }
                }
            bool ok = w > 0 && h > 0;
            Resize(ok ? w : 8, ok ? h : 8);
            format = png || !ok ? TextureFormat.ARGB32 : TextureFormat.RGB24;
            updateCount++;
            return ok;
        }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
                for (int y = height - 1; y >= 0; y--) { z.WriteByte(0); z.Write(px, y * width * 4, width * 4); }
            var ihdr = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(ihdr, width);
            BinaryPrimitives.WriteInt32BigEndian(ihdr.AsSpan(4), height);
            ihdr[8] = 8; ihdr[9] = 6;
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var b = new byte[4];
            var t = Encoding.ASCII.GetBytes(type);
            BinaryPrimitives.WriteInt32BigEndian(b, data.Length); s.Write(b);
            s.Write(t); s.Write(data);
            BinaryPrimitives.WriteUInt32BigEndian(b, Crc(Crc(0xFFFFFFFF, t), data) ^ 0xFFFFFFFF); s.Write(b);
        }

        static uint Crc(uint c, byte[] data)
        {
            foreach (byte x in data)
            {
                c ^= x;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            }
            return c;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// The pivot argument is dropped, so this stub's sprites carry no pivot, unlike Unity,
        /// whose Sprite.Create stores it.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }
}
