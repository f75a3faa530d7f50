// Stand-in for the engine's rendering (not the real renderer): cameras, textures and materials that keep their settings and draw nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1,
        DepthNormals = 2,
        MotionVectors = 4
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public RenderTexture targetTexture;
        public DepthTextureMode depthTextureMode;

        // The first enabled camera on an active scene object tagged MainCamera.
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
        }

        /// <summary>
        /// Empty here, whereas Unity renders the camera's view into its target.
        /// </summary>
        public void Render()
        {
        }
    }

    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        /// <summary>
        /// The depth argument is ignored here; Unity uses it as the bit count of the depth buffer.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Texture2D : Texture
    {
        private readonly byte[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 4];
        }

        // Copies the active render texture's pixels, which are blank (nothing is drawn).
        public void ReadPixels(Rect source, int destX, int destY)
        {
            int w = Math.Min((int)source.width, width - destX);
            for (int y = destY; y < Math.Min(destY + (int)source.height, height); y++)
            {
                Array.Clear(pixels, (y * width + destX) * 4, Math.Max(0, w) * 4);
            }
        }

        // A real PNG (8-bit RGBA) of the texture; rows go top first, the texture's bottom row last.
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                for (int y = height - 1; y >= 0; y--)
                {
                    z.WriteByte(0);
                    z.Write(pixels, y * width * 4, width * 4);
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new List<byte>();
            ihdr.AddRange(BigEndian(width));
            ihdr.AddRange(BigEndian(height));
            ihdr.AddRange(new byte[] { 8, 6, 0, 0, 0 });
            Chunk(png, "IHDR", ihdr.ToArray());
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static byte[] BigEndian(int v)
        {
            return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            s.Write(BigEndian(data.Length), 0, 4);
            s.Write(body, 0, body.Length);
            s.Write(BigEndian((int)~crc), 0, 4);
        }
    }

    public static class Graphics
    {
        /// <summary>
        /// Empty here, so dest is left unchanged, whereas Unity copies source into dest through the
        /// material's shader.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }
    }

    public class Material : Object
    {
        private Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(string name)
        {
            this.name = name;
        }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public Color GetColor(string name)
        {
            Color c;
            return colors.TryGetValue(name, out c) ? c : default(Color);
        }

        public float GetFloat(string name)
        {
            float f;
            return floats.TryGetValue(name, out f) ? f : 0f;
        }

        protected internal override Object CloneObject()
        {
            var m = (Material)base.CloneObject();
            m.colors = new Dictionary<string, Color>(colors);
            m.floats = new Dictionary<string, float>(floats);
            return m;
        }
    }

    public class ParticleSystemRenderer : Component
    {
        public Material material;
    }

    // Plays nothing: animation events reach their receivers only from their callers.
    public class Animator : Behaviour
    {
        private readonly List<string> triggers = new List<string>();

        // The triggers set so far, oldest first (for tests).
        public IReadOnlyList<string> Triggers
        {
            get { return triggers; }
        }

        /// <summary>
        /// Only records the name; in Unity the trigger is consumed by the transitions of the
        /// animator controller.
        /// </summary>
        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }
    }
}
