using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

namespace Player.Scenes
{
    /// <summary>
    /// Small helpers that make the objects a scene is made of. UI positions and sizes are canvas
    /// pixels (the screen is 1080x1920, centre 0,0); world positions are world units.
    /// </summary>
    static class Ui
    {
        public static GameObject Go(string name, Transform parent = null, bool active = true)
        {
            var g = new GameObject(name);
            if (parent != null) g.transform.SetParent(parent, false);
            if (!active) g.SetActive(false);
            return g;
        }

        public static GameObject World(string name, float x, float y, Transform parent = null)
        {
            var g = Go(name, parent);
            g.transform.position = new Vector3(x, y, 90);
            return g;
        }

        public static RectTransform Rect(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100, bool active = true)
        {
            var rt = Go(name, parent, active).AddComponent<RectTransform>();
            rt.localPosition = new Vector3(x, y, 0);
            rt.sizeDelta = new Vector2(w, h);
            return rt;
        }

        public static Image Image(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100, bool active = true, bool raycast = false)
        {
            var img = Rect(name, parent, x, y, w, h, active).gameObject.AddComponent<Image>();
            img.sprite = new Sprite(name);
            img.raycastTarget = raycast;
            return img;
        }

        public static Text Text(string name, Transform parent, string text = "", float x = 0, float y = 0, bool active = true)
        {
            var t = Rect(name, parent, x, y, 200, 60, active).gameObject.AddComponent<Text>();
            t.text = text;
            t.raycastTarget = false;
            return t;
        }

        /// <summary>A button wired in the scene to target.method (with an optional fixed argument).</summary>
        public static Button Button(string name, Transform parent, Object target = null, string method = null, float x = 0, float y = 0,
            float w = 200, float h = 90, bool active = true, object argument = null)
        {
            var img = Image(name, parent, x, y, w, h, active, true);
            var b = img.gameObject.AddComponent<Button>();
            if (target != null) b.onClick.AddPersistentListener(target, method, argument);
            return b;
        }

        /// <summary>A button that clicks, pops and buzzes as the game's HUD buttons do.</summary>
        public static Button FxButton(string name, Transform parent, Object target, string method, float x = 0, float y = 0, float w = 200, float h = 90)
        {
            var b = Button(name, parent, target, method, x, y, w, h);
            b.gameObject.AddComponent<AudioClick>();
            b.gameObject.AddComponent<ScaleUI>();
            b.gameObject.AddComponent<TapticUI>();
            return b;
        }

        /// <summary>A button with the price and icon children that the game's grey-out code finds.</summary>
        public static Button PriceButton(string name, Transform parent, Object target, string method, float x = 0, float y = 0, bool active = true)
        {
            var b = Button(name, parent, target, method, x, y, 220, 90, active);
            Text("price", b.transform);
            Image("Image", b.transform, -70, 0, 50, 50);
            return b;
        }

        public static Slider Slider(string name, Transform parent, float x = 0, float y = 0, float w = 400, float h = 30)
        {
            var s = Rect(name, parent, x, y, w, h).gameObject.AddComponent<Slider>();
            Rect("Fill Area", s.transform, 0, 0, w, h);
            return s;
        }

        /// <summary>A full-screen canvas in front of the camera: 1920 pixels are the 10 world units of its height.</summary>
        public static Transform Canvas(string name, bool raycaster)
        {
            var rt = Rect(name, null, 0, 0, 1080, 1920);
            rt.position = new Vector3(0, 0, 90);
            rt.localScale = Vector3.one * (10f / 1920f);
            rt.gameObject.AddComponent<Canvas>();
            if (raycaster) rt.gameObject.AddComponent<GraphicRaycaster>();
            return rt;
        }

        public static GameObject Asset(string name) => Engine.NewAsset(name);

        public static void Scale0(params Component[] parts)
        {
            foreach (var p in parts) p.transform.localScale = Vector3.zero;
        }
    }
}
