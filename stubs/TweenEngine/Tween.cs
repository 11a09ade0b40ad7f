// Small working replacement for the third-party TweenEngine (a Universal Tween Engine port that no
// registry serves), with the members the game calls. Tweens animate values reached through a
// registered accessor; timelines run tweens in sequence or in parallel. Delays, repeats and yoyo
// repeats do what their names say, and a finished tween leaves its target exactly on the end value.
using System;
using System.Collections.Generic;

namespace TweenEngine
{
    /// <summary>Reads and writes the animated values of a target type.</summary>
    public interface TweenAccessor<T>
    {
        int getValues(T target, int tweenType, float[] returnValues);
        void setValues(T target, int tweenType, float[] newValues);
    }

    public abstract class BaseTween
    {
        internal float delay, repeatDelay;
        internal int repeatCount;
        internal bool yoyo;
        bool begun, finished;

        /// <summary>Length of one iteration, without delays.</summary>
        internal abstract float Duration { get; }
        internal float FullDuration => delay + Duration * (repeatCount + 1) + repeatDelay * repeatCount;
        internal bool Finished => finished;

        internal abstract void Begin();
        internal abstract void Render(float time, bool reversed);
        internal abstract void RenderEnd(bool reversed);
        internal abstract bool Targets(object target);

        /// <summary>Makes a finished tween play again from the values it began with.</summary>
        internal virtual void Replay() { finished = false; }

        /// <summary>Moves the tween to a time counted from its own start (delay included).</summary>
        internal void Seek(float time)
        {
            if (finished || time < delay) return;
            if (!begun)
            {
                begun = true;
                Begin();
            }
            if (time >= FullDuration)
            {
                finished = true;
                RenderEnd(yoyo && repeatCount % 2 == 1);
                return;
            }
            float t = time - delay;
            float period = Duration + repeatDelay;
            int iteration = period > 0 ? (int)(t / period) : 0;
            float local = Math.Min(t - iteration * period, Duration);
            bool reversed = yoyo && iteration % 2 == 1;
            if (local >= Duration)
                RenderEnd(reversed);
            else
                Render(local, reversed);
        }
    }

    public class Tween : BaseTween
    {
        static readonly Dictionary<Type, Func<object, int, float[], int>> getters = new Dictionary<Type, Func<object, int, float[], int>>();
        static readonly Dictionary<Type, Action<object, int, float[]>> setters = new Dictionary<Type, Action<object, int, float[]>>();

        readonly object subject;
        readonly int type;
        readonly float duration;
        float[] given = new float[0];
        bool relative;
        TweenEquation equation = TweenEquations.easeNone;
        float[] from, until;
        int count;

        Tween(object target, int type, float duration)
        {
            subject = target;
            this.type = type;
            this.duration = duration;
        }

        public static void registerAccessor<T>(Type someClass, TweenAccessor<T> accessor)
        {
            getters[someClass] = (t, type, values) => accessor.getValues((T)t, type, values);
            setters[someClass] = (t, type, values) => accessor.setValues((T)t, type, values);
        }

        /// <summary>Kept for the callers; paths through waypoints are not used by the game.</summary>
        public static void setWaypointsLimit(int limit) { }

        public static Tween to(object target, int tweenType, float duration)
        {
            return new Tween(target, tweenType, duration);
        }

        public Tween target(params float[] values) { given = values; relative = false; return this; }
        public Tween targetRelative(params float[] values) { given = values; relative = true; return this; }
        public Tween ease(TweenEquation easeEquation) { equation = easeEquation; return this; }
        public Tween Delay(float seconds) { delay += seconds; return this; }
        public Tween repeatYoyo(int count, float delay) { repeatCount = count; repeatDelay = delay; yoyo = true; return this; }

        public Tween start(TweenManager manager)
        {
            manager.add(this);
            return this;
        }

        internal override float Duration => duration;
        internal override bool Targets(object t) => ReferenceEquals(t, subject);

        internal override void Begin()
        {
            from = new float[8];
            // Accessors are found by the subject's exact runtime type, so a subclass of a
            // registered type gets none and this throws KeyNotFoundException; the Universal Tween
            // Engine also looks for an accessor registered for a base class.
            count = getters[subject.GetType()](subject, type, from);
            until = new float[count];
            for (int i = 0; i < count; i++)
                until[i] = i < given.Length ? (relative ? from[i] + given[i] : given[i]) : from[i];
        }

        internal override void Render(float time, bool reversed)
        {
            float p = equation.compute(time / duration);
            if (reversed) p = 1 - p;
            float[] values = new float[count];
            for (int i = 0; i < count; i++)
                values[i] = from[i] + (until[i] - from[i]) * p;
            setters[subject.GetType()](subject, type, values);
        }

        internal override void RenderEnd(bool reversed)
        {
            float[] values = new float[count];
            Array.Copy(reversed ? from : until, values, count);
            setters[subject.GetType()](subject, type, values);
        }
    }

    public class Timeline : BaseTween
    {
        readonly bool parallel;
        readonly List<BaseTween> children = new List<BaseTween>();
        Timeline parent;
        Timeline current;

        Timeline(bool parallel)
        {
            this.parallel = parallel;
            current = this;
        }

        public static Timeline createParallel() { return new Timeline(true); }
        public static Timeline createSequence() { return new Timeline(false); }

        public Timeline push(BaseTween tween)
        {
            current.children.Add(tween);
            return this;
        }

        public Timeline beginParallel() { return begin(true); }
        public Timeline beginSequence() { return begin(false); }

        Timeline begin(bool isParallel)
        {
            var child = new Timeline(isParallel) { parent = current };
            current.children.Add(child);
            current = child;
            return this;
        }

        public Timeline end()
        {
            if (current.parent != null) current = current.parent;
            return this;
        }

        public Timeline Delay(float seconds) { delay += seconds; return this; }
        public Timeline repeat(int count, float delay) { repeatCount = count; repeatDelay = delay; yoyo = false; return this; }

        public Timeline start(TweenManager manager)
        {
            manager.add(this);
            return this;
        }

        internal override float Duration
        {
            get
            {
                float total = 0;
                foreach (BaseTween child in children)
                    total = parallel ? Math.Max(total, child.FullDuration) : total + child.FullDuration;
                return total;
            }
        }

        internal override bool Targets(object target) => children.Exists(c => c.Targets(target));

        internal override void Begin() { }

        /// <summary>Each iteration replays the children from their beginning.</summary>
        internal override void Render(float time, bool reversed)
        {
            if (time < lastTime) ResetChildren();
            lastTime = time;
            float offset = 0;
            foreach (BaseTween child in children)
            {
                child.Seek(parallel ? time : time - offset);
                if (!parallel) offset += child.FullDuration;
            }
        }

        float lastTime;

        void ResetChildren()
        {
            foreach (BaseTween child in children) child.Replay();
        }

        internal override void Replay()
        {
            base.Replay();
            ResetChildren();
            lastTime = 0;
        }

        internal override void RenderEnd(bool reversed)
        {
            Render(Duration, reversed);
        }
    }

    public class TweenManager
    {
        readonly List<BaseTween> running = new List<BaseTween>();
        readonly List<float> times = new List<float>();

        internal void add(BaseTween tween)
        {
            running.Add(tween);
            times.Add(0);
            // Seeking to 0 makes a tween without delay read its start values and write them inside
            // start() itself; the Universal Tween Engine does both only on the manager's next
            // update.
            tween.Seek(0);
        }

        public void update(float delta)
        {
            for (int i = 0; i < running.Count; i++)
            {
                times[i] += delta;
                running[i].Seek(times[i]);
            }
            for (int i = running.Count - 1; i >= 0; i--)
            {
                if (running[i].Finished)
                {
                    running.RemoveAt(i);
                    times.RemoveAt(i);
                }
            }
        }

        public void killTarget(object target)
        {
            for (int i = running.Count - 1; i >= 0; i--)
            {
                if (running[i].Targets(target))
                {
                    running.RemoveAt(i);
                    times.RemoveAt(i);
                }
            }
        }
    }
}
