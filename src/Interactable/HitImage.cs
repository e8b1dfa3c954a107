/*
 * Gives an object's sprites visual feedback through a tint on the renderers that use the hit
 * material. A failed click gets red flashes and a sound, a successful click gets a scale jump, and
 * highlights get colour pulses. baseColor is the tint that temporary colours fall back to, while
 * normalColor is what highlights pulse from and reset to. On Awake the object is also snapped so
 * its sprite lines up with whole pixels.
 */
using System.Linq;
using System.Collections;
using UnityEngine;
using game;

namespace Interactable
{
    public class HitImage : PropertyBlockHolder
    {
        static int PropertyId;
        private static readonly string MaterialName = "hit_material";
        private Color baseColor = Color.gray;

        private Vector3 localScale;

        private Coroutine currentColorCoroutine;

        [SerializeField] private Color normalColor = Color.gray;

        protected override void UpdateRenderers()
        {
            base.UpdateRenderers();
            // Renderers with other materials are dropped, so the tint leaves them alone.
            Renderers.RemoveAll(r => !r.sharedMaterial.name.Contains(MaterialName));
        }

        void Awake()
        {
            // The scale is captured before any jump, so MainImageJump can restore it exactly.
            localScale = transform.localScale;
            NewPosition();
            base.Awake();
            // The tint is applied after base Awake has run.
            SetNormalColor();
        }
        void NewPosition()
        {
            // выравнивание, нужно каждый раз пересчитывать так как меняется позиция объекта на сцене и самой картинки
            {
                var sprite = GetComponentsInChildren<SpriteRenderer>().Select(sr => sr.sprite).FirstOrDefault(s => s != null);
                // With no sprite, the position is left as it is.
                if (!sprite) return;
                var worldPosition = transform.position;
                // This works in pixels: the position times pixels per unit.
                var fixedPosition = worldPosition * sprite.pixelsPerUnit;

                // Odd sprite sizes add half a pixel, because their centre lies between pixels.
                fixedPosition += new Vector3(sprite.rect.size.x % 2f * 0.5f, sprite.rect.size.y % 2f * 0.5f);
                // Adding size times pivot shifts to the sprite's corner, so the corner is what
                // gets snapped.
                fixedPosition += new Vector3(sprite.rect.size.x * sprite.pivot.x, sprite.rect.size.y * sprite.pivot.y);

                // The leftover after rounding is the misalignment. With 100 pixels per unit, x at
                // 1.234 and a 64 pixel wide sprite with pivot 0.5, 123.4 + 32 = 155.4 leaves 0.4
                // pixels, and x becomes 1.23.
                Vector3 align = fixedPosition - new Vector3(Mathf.Round(fixedPosition.x), Mathf.Round(fixedPosition.y), fixedPosition.z);
                align /= sprite.pixelsPerUnit;

                transform.position -= align;
            }
        }
        internal void OnClickAnimation(EventInfo info)
        {
            if (info.isAllTrue)
                JumpEffect();
            else
            {
                CLevelController.Instance.Bubble.NeedResourcesSound();
                // A failed click gets three red flashes.
                RednessTimes(3);
            }
        }

        public Color GetNormalColor()
        {
            return normalColor;
        }

        public void SetNormalColor()
        {
            baseColor = normalColor;
            // This resets the base colour as well, so a colour set by SetBaseColor is lost.
            SetTintColor(baseColor);
        }

        public void SetBaseColor(Color c)
        {
            baseColor = c;
            SetTintColor(baseColor);
        }

        public void SetTempColor(Color c)
        {
            SetTintColor(c);
        }

        public void ResetTempColor()
        {
            SetTintColor(baseColor);
        }

        private void SetTintColor(Color c)
        {
            TintColor = c;
        }

        public void RednessTimes(int count)
        {
            StartCoroutine(Redness(count));
        }

        public void Highlight(Color color)
        {
            StartColorCoroutine(HighlightRoutine(color));
        }

        public void JumpEffect()
        {
            StartCoroutine(MainImageJump());
        }

        public void GenerateResourcesEffect()
        {
            StartCoroutine(GenerateResources());
        }

        IEnumerator GenerateResources()
        {
            // Both steps run inside this coroutine, one white pulse and then the jump, not through
            // StartColorCoroutine, so a running highlight is not stopped.
            yield return HighlightRoutine(Color.white, 1);
            yield return MainImageJump();
        }

        IEnumerator Redness(int count)
        {
            if (count <= 0)
                yield break;

            // t runs from -1 to 1 in steps of deltaTime * 4, so one flash takes about half a
            // second.
            float t = -1;

            while (t <= 1)
            {
                t += Time.deltaTime * 4;
                // The strength (1 - t²) * 0.3 peaks at 0.3 when t is 0. The final step past 1
                // makes it negative, which Color.Lerp clamps to 0, so each flash ends on
                // normalColor.
                float InterpolationValue = (1 - (t * t)) * .3f;

                Color hit_color = Color.Lerp(normalColor, Color.red, InterpolationValue);
                SetTempColor(hit_color);
                yield return null;
            }

            // The recursion repeats the flash count times, one after another.
            yield return Redness(count - 1);
        }

        IEnumerator MainImageJump()
        {
            float A = -0.027283706f;
            float timePassed = 0;
            float timeInterval = .5f;

            while (timePassed < timeInterval)
            {
                timePassed += Time.deltaTime;
                // The scale wobbles at 4 cycles per second, so the half-second jump does two full
                // wobbles.
                float k = 1 + A * Mathf.Sin((2 * Mathf.PI * 4) * timePassed);

                transform.localScale = localScale * k;
                yield return null;
            }

            transform.localScale = localScale;
        }

        void StartColorCoroutine(IEnumerator routine)
        {
            // Only one colour coroutine runs at a time; the older one is stopped, not finished.
            if (currentColorCoroutine != null)
                StopCoroutine(currentColorCoroutine);
            currentColorCoroutine = StartCoroutine(routine);
        }

        IEnumerator HighlightRoutine(Color color, int times = 3)
        {
            Color normal_color = GetNormalColor();

            float halfHighlightTime = 0.25f;
            // 1 / 0.25² = 16 is computed once, so each frame multiplies instead of divides.
            float revHalfHighlightTime2 = 1f / (halfHighlightTime * halfHighlightTime); 


            for (var i = 0; i < times; i++)
            {
                float timePassed = -halfHighlightTime;

                while (timePassed <= halfHighlightTime)
                {
                    timePassed += Time.deltaTime;
                    // Each pulse runs from -0.25 to 0.25 seconds, and the strength (1 - 16t²) *
                    // 0.4 is 0 at both ends and 0.4 at the middle.
                    float interpolationValue = (1f - timePassed * timePassed * revHalfHighlightTime2) * .4f;

                    Color hit_color = Color.Lerp(normal_color, color, interpolationValue);
                    SetTempColor(hit_color);
                    yield return null;
                }
            }

            // The routine ends by resetting both the base colour and the tint to normalColor.
            SetNormalColor();
        }
    }
}
