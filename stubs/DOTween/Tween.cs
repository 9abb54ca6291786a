// Stand-in for DOTween's core (DG.Tweening): tweens and sequences with real timing. They start
// on the next update and advance by Time.deltaTime, driven by the Update of a hidden GameObject's
// behaviour made on first use, as DOTween does.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        OutQuad,
        Linear
    }

    public static class DOTween
    {
        static readonly List<Tween> m_Tweens = new List<Tween>();
        static TweenRunner m_Runner;

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        /// <summary>
        /// A new tween plays on its own until a sequence takes it. The runner object is made
        /// again (and old tweens dropped) if the world lost it.
        /// </summary>
        internal static void Add(Tween tween)
        {
            if (m_Runner == null)
            {
                m_Tweens.Clear();
                m_Runner = new GameObject("[DOTween]").AddComponent<TweenRunner>();
            }
            m_Tweens.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            m_Tweens.Remove(tween);
        }

        internal static void Clear()
        {
            m_Tweens.Clear();
            m_Runner = null;
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tween tween in m_Tweens.ToArray())
            {
                bool done;
                try
                {
                    done = tween.Step(deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                }
                if (done)
                {
                    m_Tweens.Remove(tween);
                }
            }
        }
    }

    internal class TweenRunner : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }

    public abstract class Tween
    {
        // Time steps are summed floats: ends within this much count as reached.
        internal const float EPSILON = 1e-5f;

        internal Ease m_Ease = Ease.OutQuad;
        internal int m_Loops = 1;
        internal GameObject m_Link;
        int m_LoopsDone;
        float m_Elapsed;

        protected Tween()
        {
            DOTween.Add(this);
        }

        internal abstract float Duration { get; }

        internal virtual bool TargetDestroyed
        {
            get { return false; }
        }

        /// <summary>
        /// Shows the state at that time of the current loop (0 to Duration).
        /// </summary>
        internal abstract void Goto(float time);

        /// <summary>
        /// A new loop begins.
        /// </summary>
        internal abstract void Rewind();

        /// <summary>
        /// One update of a tween that plays on its own; true when it is over.
        /// </summary>
        internal bool Step(float deltaTime)
        {
            if (TargetDestroyed || (!ReferenceEquals(m_Link, null) && m_Link == null))
            {
                return true;
            }
            m_Elapsed += deltaTime;
            while (true)
            {
                float duration = Duration;
                bool loopEnd = m_Elapsed >= duration - EPSILON;
                Goto(loopEnd ? duration : m_Elapsed);
                if (!loopEnd)
                {
                    return false;
                }
                if (m_Loops >= 0 && ++m_LoopsDone >= m_Loops)
                {
                    return true;
                }
                Rewind();
                m_Elapsed = Math.Max(0f, m_Elapsed - duration);
                if (duration <= 0f || m_Elapsed <= 0f)
                {
                    return false;
                }
            }
        }
    }

    /// <summary>
    /// A tween of one value of a target; the start value is taken when it first starts.
    /// </summary>
    public class Tweener : Tween
    {
        readonly UnityEngine.Object m_Target;
        readonly float m_Duration;
        readonly Action m_Capture;
        readonly Action<float> m_Apply;
        readonly Action m_Rewind;
        bool m_Started;

        internal Tweener(UnityEngine.Object target, float duration, Action capture, Action<float> apply, Action rewind = null)
        {
            m_Target = target;
            m_Duration = duration;
            m_Capture = capture;
            m_Apply = apply;
            m_Rewind = rewind;
        }

        internal override float Duration
        {
            get { return m_Duration; }
        }

        internal override bool TargetDestroyed
        {
            get { return m_Target == null; }
        }

        internal override void Goto(float time)
        {
            if (!m_Started)
            {
                m_Started = true;
                m_Capture?.Invoke();
            }
            float t = m_Duration <= 0f ? 1f : Math.Clamp(time / m_Duration, 0f, 1f);
            m_Apply(m_Ease == Ease.Linear ? t : 1f - (1f - t) * (1f - t));
        }

        internal override void Rewind()
        {
            m_Rewind?.Invoke();
        }
    }

    /// <summary>
    /// Tweens, intervals and callbacks one after another. Its time is not eased.
    /// </summary>
    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float Position;
            public Tween Tween;
            public TweenCallback Callback;
            public bool Done;
        }

        readonly List<Item> m_Items = new List<Item>();
        float m_Duration;

        internal Sequence()
        {
        }

        internal override float Duration
        {
            get { return m_Duration; }
        }

        /// <summary>
        /// The tween is the sequence's from now on, placed at its current end.
        /// </summary>
        public Sequence Append(Tween tween)
        {
            DOTween.Remove(tween);
            m_Items.Add(new Item { Position = m_Duration, Tween = tween });
            m_Duration += tween.Duration;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            m_Duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            m_Items.Add(new Item { Position = m_Duration, Callback = callback });
            return this;
        }

        internal override void Goto(float time)
        {
            foreach (Item item in m_Items)
            {
                if (item.Done || time < item.Position - EPSILON)
                {
                    continue;
                }
                if (item.Callback != null)
                {
                    item.Done = true;
                    try
                    {
                        item.Callback();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                else if (item.Tween.TargetDestroyed)
                {
                    item.Done = true;
                }
                else
                {
                    float local = time - item.Position;
                    item.Done = local >= item.Tween.Duration - EPSILON;
                    item.Tween.Goto(item.Done ? item.Tween.Duration : local);
                }
            }
        }

        internal override void Rewind()
        {
            foreach (Item item in m_Items)
            {
                item.Done = false;
                item.Tween?.Rewind();
            }
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>
    /// Empty: only here so that the game's using line compiles.
    /// </summary>
    public struct VectorOptions
    {
    }
}
