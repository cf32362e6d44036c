using System;
using Microsoft.Xna.Framework;

namespace XNAAnimation
{
    /// <summary>
    /// A value that moves from one value to another over a time with an easing function; advanced by calling Update
    /// each frame. Init starts it; it can wait a delay first, loop, and go to the end and back.
    /// </summary>
    public abstract class Animation<T>
    {
        #region Fields

        T From;
        T To;
        T Value;
        AnimationFunction Function;
        float Duralation;
        bool IsLooping;
        bool GoAndBackEffect;
        float DelayLeft;
        float Elapsed;

        #endregion

        #region Properties

        /// <summary>
        /// True from Init until the animation ends or is stopped, the delay included.
        /// </summary>
        public bool IsAnimation { get; private set; }

        /// <summary>
        /// True after Unload.
        /// </summary>
        public bool IsDisposed { get; private set; }

        #endregion

        /// <summary>
        /// Raised once when an animation that does not loop ends.
        /// </summary>
        public event EventHandler Finished;

        #region Methods

        /// <summary>
        /// Starts the animation from <paramref name="from"/> to <paramref name="to"/> over
        /// <paramref name="duralation"/> seconds, after waiting <paramref name="delay"/> seconds. A looping animation
        /// starts again each time it ends; with <paramref name="goAndBackEffect"/> it goes to <paramref name="to"/>
        /// and then back to <paramref name="from"/>, each way taking the duralation.
        /// </summary>
        public void Init(T from, T to, AnimationFunction function, float duralation, bool isLooping, bool goAndBackEffect, float delay)
        {
            From = from;
            To = to;
            Value = from;
            Function = function;
            Duralation = duralation;
            IsLooping = isLooping;
            GoAndBackEffect = goAndBackEffect;
            DelayLeft = delay;
            Elapsed = 0;
            IsAnimation = true;
        }

        /// <summary>
        /// Advances the animation by the frame's elapsed time and returns the value; during the delay that is the
        /// start value, and once the animation has ended or stopped it is the last value.
        /// </summary>
        public T Update(GameTime gameTime)
        {
            if (!IsAnimation)
                return Value;

            float time = (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (DelayLeft > 0)
            {
                DelayLeft -= time;
                if (DelayLeft > 0)
                    return Value;
                time = -DelayLeft;
                DelayLeft = 0;
            }

            Elapsed += time;
            float run = GoAndBackEffect ? 2 * Duralation : Duralation;

            if (Elapsed >= run && !IsLooping)
            {
                Value = GoAndBackEffect ? From : To;
                IsAnimation = false;
                if (Finished != null)
                    Finished(this, EventArgs.Empty);
                return Value;
            }

            if (Elapsed >= run)
                Elapsed %= run;

            if (Elapsed <= Duralation)
                Value = Lerp(From, To, Function(Elapsed, 0, 1, Duralation));
            else
                Value = Lerp(To, From, Function(Elapsed - Duralation, 0, 1, Duralation));
            return Value;
        }

        /// <summary>
        /// Stops the animation where it is, without raising Finished.
        /// </summary>
        public void Stop()
        {
            IsAnimation = false;
        }

        /// <summary>
        /// Stops the animation and lets go of the Finished handlers.
        /// </summary>
        public void Unload()
        {
            IsAnimation = false;
            Finished = null;
            Function = null;
            IsDisposed = true;
        }

        /// <summary>
        /// The value at <paramref name="amount"/> of the way from <paramref name="from"/> to <paramref name="to"/>;
        /// the amount can leave 0..1, as elastic and back easings do.
        /// </summary>
        protected abstract T Lerp(T from, T to, float amount);

        #endregion
    }
}
