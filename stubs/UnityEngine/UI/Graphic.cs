// Stand-in for Unity's UI graphics (UnityEngine.UI): Graphic, MaskableGraphic, Text and Image.
// Nothing is drawn; each keeps what the scripts set (text, sprite, fill, colour) for the host to
// read, and CrossFadeAlpha fades its canvas renderer's alpha over time as Unity's does.
using System;
using System.Collections;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [NonSerialized] Coroutine m_Fade;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>(); } }

        /// <summary>Fades the canvas renderer's alpha to the target over the duration (in unscaled
        /// time when ignoreTimeScale); at once when the duration is 0 or the object is inactive.</summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            CanvasRenderer cr = canvasRenderer;
            if (cr == null) return;
            if (m_Fade != null) { StopCoroutine(m_Fade); m_Fade = null; }
            float from = cr.GetAlpha();
            if (from == alpha) return;
            if (duration <= 0f || !gameObject.activeInHierarchy) { cr.SetAlpha(alpha); return; }
            m_Fade = StartCoroutine(Fade(cr, from, alpha, duration, ignoreTimeScale));
        }

        IEnumerator Fade(CanvasRenderer cr, float from, float to, float duration, bool ignoreTimeScale)
        {
            float elapsed = 0f;
            while (elapsed < duration)
            {
                elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                cr.SetAlpha(Mathf.Lerp(from, to, Mathf.Clamp01(elapsed / duration)));
                yield return null;
            }
            cr.SetAlpha(to);
            m_Fade = null;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = string.Empty;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        /// <summary>Part of the image shown, 0 to 1.</summary>
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }
}
