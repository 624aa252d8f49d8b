// Stand-in for DOTween (DG.Tweening): linear tweens advanced on the stand-in engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
    public class Tween {
        float duration;
        float elapsed;
        Func<Action<float>> begin;
        Action<float> apply;

        internal Tween(float duration, Func<Action<float>> begin) {
            this.duration = duration;
            this.begin = begin;
        }

        internal virtual bool Advance(float dt) {
            if (apply == null) apply = begin();
            elapsed += dt;
            // Progress grows linearly with elapsed time in this stub, while DOTween itself applies
            // its default ease, OutQuad, unless another is set.
            float p = duration <= 0f ? 1f : Mathf.Min(1f, elapsed / duration);
            apply(p);
            return p >= 1f;
        }
    }

    public class Sequence : Tween {
        List<Tween> steps = new List<Tween>();

        internal Sequence() : base(0f, null) {}

        public Sequence Append(Tween t) {
            DOTween.running.Remove(t);
            steps.Add(t);
            return this;
        }

        public Sequence AppendCallback(Action callback) {
            steps.Add(new Tween(0f, () => p => callback()));
            return this;
        }

        internal override bool Advance(float dt) {
            while (steps.Count > 0) {
                if (!steps[0].Advance(dt)) return false;
                steps.RemoveAt(0);
                dt = 0f;
            }
            return true;
        }
    }

    public static class DOTween {
        internal static List<Tween> running = new List<Tween>();

        static DOTween() {
            Player.FrameEnd += () => {
                foreach (Tween t in running.ToArray()) {
                    if (t.Advance(Time.deltaTime)) running.Remove(t);
                }
            };
        }

        internal static Tween Play(float duration, Func<Action<float>> begin) {
            Tween t = new Tween(duration, begin);
            if (!t.Advance(0f)) running.Add(t);
            return t;
        }

        public static Tween To(Action<float> setter, float from, float to, float duration) {
            return Play(duration, () => p => setter(from + (to - from) * p));
        }

        public static Sequence Sequence() {
            Sequence s = new Sequence();
            running.Add(s);
            return s;
        }
    }

    public static class ShortcutExtensions {
        public static Tween DOFade(this Graphic target, float endValue, float duration) {
            return DOTween.Play(duration, () => {
                Color c = target.color;
                return p => target.color = new Color(c.r, c.g, c.b, c.a + (endValue - c.a) * p);
            });
        }

        /// <summary>
        /// snapping is ignored in this stub; in DOTween, true rounds the animated position to whole
        /// values.
        /// </summary>
        public static Tween DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) {
            return DOTween.Play(duration, () => {
                float from = target.anchoredPosition.y;
                return p => target.anchoredPosition = new Vector2(target.anchoredPosition.x, from + (endValue - from) * p);
            });
        }
    }
}
