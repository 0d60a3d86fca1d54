// Stand-in for Unity's UI graphics (Graphic, Image, RawImage, Text, Shadow, CanvasRenderer, CanvasGroup): they hold their values, cross-fades run over time; nothing is drawn.
using System.Collections;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    // The colour a Graphic is drawn with on top of its own colour; cross-fades change it.
    public class CanvasRenderer : Component
    {
        Color color = Color.white;
        public void SetColor(Color c) => color = c;
        public Color GetColor() => color;
        public void SetAlpha(float alpha) => color.a = alpha;
        public float GetAlpha() => color.a;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        Coroutine fade;
        public Color color { get; set; } = Color.white;

        // Every Graphic has a CanvasRenderer beside it (Unity requires one); it is added when missing.
        public CanvasRenderer canvasRenderer
        {
            get { var cr = GetComponent<CanvasRenderer>(); return cr != null ? cr : gameObject.AddComponent<CanvasRenderer>(); }
        }

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            var target = canvasRenderer.GetColor();
            target.a = alpha;
            FadeTo(target, duration, ignoreTimeScale);
        }

        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            if (!useAlpha) targetColor.a = canvasRenderer.GetAlpha();
            FadeTo(targetColor, duration, ignoreTimeScale);
        }

        // A new fade replaces the running one; with no time or an inactive object the colour is set at once.
        void FadeTo(Color target, float duration, bool ignoreTimeScale)
        {
            var cr = canvasRenderer;
            if (fade != null) { StopCoroutine(fade); fade = null; }
            if (duration <= 0f || !isActiveAndEnabled) { cr.SetColor(target); return; }
            fade = StartCoroutine(Fade(cr, cr.GetColor(), target, duration, ignoreTimeScale));
        }

        IEnumerator Fade(CanvasRenderer cr, Color from, Color to, float duration, bool ignoreTimeScale)
        {
            for (float t = 0f; t < duration;)
            {
                t += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                cr.SetColor(Color.Lerp(from, to, Mathf.Clamp01(t / duration)));
                yield return null;
            }
            fade = null;
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        float fill = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic
    {
        string value = "";
        public string text { get => value; set => this.value = value ?? ""; }
    }

    public class Shadow : UIBehaviour
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
    }
}
