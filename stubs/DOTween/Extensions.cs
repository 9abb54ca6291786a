// Stand-in for DOTween's shortcut and settings extensions (DG.Tweening): DOScale, DOLocalMove,
// DOBlendableLocalMoveBy, DOShakePosition and DOPlay on Transform, DOFade on Graphic (Image,
// Text), and SetEase/SetLoops/SetLink.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static readonly System.Random m_Random = new System.Random();

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return new Tweener(target, duration, () => start = target.localScale, t => target.localScale = Lerp(start, endValue, t));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return new Tweener(target, duration, () => start = target.localPosition, t => target.localPosition = Lerp(start, endValue, t));
        }

        /// <summary>
        /// Adds the move bit by bit, so it blends with other moves of the same target.
        /// </summary>
        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            Vector3 applied = Vector3.zero;
            return new Tweener(target, duration, null, t =>
            {
                Vector3 next = byValue * t;
                target.localPosition = target.localPosition + next - applied;
                applied = next;
            }, () => applied = Vector3.zero);
        }

        /// <summary>
        /// A random offset each update, fading out, added like a blendable move so the target
        /// ends where it began. Vibrato only sets the shake's frequency in DOTween; here every
        /// update shakes.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10)
        {
            Vector3 offset = Vector3.zero;
            return new Tweener(target, duration, null, t =>
            {
                Vector3 next = t >= 1f ? Vector3.zero : new Vector3(strength.x * Shake(), strength.y * Shake(), strength.z * Shake()) * (1f - t);
                target.localPosition = target.localPosition + next - offset;
                offset = next;
            }, () => offset = Vector3.zero);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(target, duration, () => start = target.color.a, t =>
            {
                Color color = target.color;
                color.a = start + (endValue - start) * t;
                target.color = color;
            });
        }

        /// <summary>
        /// Plays the target's paused tweens and returns how many. Tweens here are never created
        /// paused (there is no autoplay setting or Pause), so there are none.
        /// </summary>
        public static int DOPlay(this Transform target)
        {
            return 0;
        }

        static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * t;
        }

        static float Shake()
        {
            return (float)(m_Random.NextDouble() * 2.0 - 1.0);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.m_Ease = ease;
            return tween;
        }

        /// <summary>
        /// -1 loops forever; each loop restarts from the start.
        /// </summary>
        public static T SetLoops<T>(this T tween, int loops) where T : Tween
        {
            tween.m_Loops = loops == 0 ? 1 : loops;
            return tween;
        }

        /// <summary>
        /// The tween is killed once that GameObject is destroyed.
        /// </summary>
        public static T SetLink<T>(this T tween, GameObject gameObject) where T : Tween
        {
            tween.m_Link = gameObject;
            return tween;
        }
    }
}
