// Engine stand-in: the built-in components and assets the game uses. There is no renderer
// and no sound card: sprites are blank placeholders, renderers keep their colour, an
// AudioSource records what it played, a ParticleSystem is alive for a short while after
// it is enabled, and a dynamic Font lays out glyphs whose metrics follow from its size.
using System;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    /// <summary>A blank picture; only its name tells it apart.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class Material : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = Vector2.one;
    }

    public class TrailRenderer : Renderer { }

    public class MeshRenderer : Renderer
    {
        public Material material;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public int fontSize;
        public Color color = Color.white;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        [NonSerialized] public bool isPlaying;

        /// <summary>Records the clip as playing; there is no sound card.</summary>
        public void Play()
        {
            isPlaying = clip != null;
        }
    }

    public class ParticleSystem : Component
    {
        /// <summary>How long an effect plays after its object is enabled, in game seconds.</summary>
        public float duration = 1;
        [NonSerialized] double startedAt;

        internal override void Activated() => startedAt = Engine.time;

        public bool IsAlive(bool withChildren = true) => Engine.time - startedAt < duration;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public struct CharacterInfo
    {
        public int minX, maxX, minY, maxY, advance;
        public Vector2 uvTopLeft, uvTopRight, uvBottomRight, uvBottomLeft;
    }

    /// <summary>
    /// A dynamic font. Glyph metrics follow from the size: a full-width (CJK) character is as
    /// wide as the size, any other half as wide; ascent is 3/4 of the size and descent 1/4.
    /// Requesting characters that are not yet in the texture adds them and rebuilds it.
    /// </summary>
    public class Font : Object
    {
        const int Cells = 64;
        static Action<Font> rebuilt;
        readonly int size;
        readonly Dictionary<char, int> cells = new Dictionary<char, int>();

        public Material material { get; } = new Material();

        public static event Action<Font> textureRebuilt { add => rebuilt += value; remove => rebuilt -= value; }

        internal static void ResetRebuiltHandlers() => rebuilt = null;

        Font(string name, int size)
        {
            this.name = name;
            this.size = size;
        }

        public static Font CreateDynamicFontFromOSFont(string fontname, int size) => new Font(fontname, size);

        public void RequestCharactersInTexture(string characters)
        {
            bool added = false;
            foreach (char c in characters)
                if (!cells.ContainsKey(c)) { cells[c] = cells.Count; added = true; }
            if (added) rebuilt?.Invoke(this);
        }

        public bool GetCharacterInfo(char ch, out CharacterInfo info)
        {
            info = default;
            if (!cells.TryGetValue(ch, out int cell)) return false;
            int width = Wide(ch) ? this.size : this.size / 2;
            info.advance = width;
            info.minX = 0;
            info.maxX = char.IsWhiteSpace(ch) ? 0 : width;
            info.minY = -this.size / 4;
            info.maxY = this.size * 3 / 4;
            float u = (float)(cell % Cells) / Cells, v = (float)(cell / Cells) / Cells, d = 1f / Cells;
            info.uvBottomLeft = new Vector2(u, v);
            info.uvBottomRight = new Vector2(u + d, v);
            info.uvTopLeft = new Vector2(u, v + d);
            info.uvTopRight = new Vector2(u + d, v + d);
            return true;
        }

        static bool Wide(char c) => c >= 0x2E80 && c <= 0xFFEF;
    }
}
