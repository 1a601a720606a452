/*
 * A minimal frame-driven linear tween. Update advances the elapsed time by Time.deltaTime, and
 * GetCurrentValue interpolates from the elapsed fraction, so Update should run once per frame
 * before reading. A repeating tween wraps its time and then either restarts forward or reverses
 * direction. A non-repeating tween stops at its end value.
 */
using UnityEngine;

namespace Utils
{
    public class PoorTween
    {
        public enum RepeatMode // 重复方式
        {
            Normal,
            PingPong
        }

        private readonly float _from;
        private readonly float _to;
        private readonly float _duration;
        private readonly bool _repeated; // 是否会重复
        private readonly RepeatMode _repeatMode;

        private int _direction; // 1=from到to方向；-1=to到from方向
        private float _currentTime;

        public PoorTween(float from, float to, float duration, bool repeated, RepeatMode repeatMode)
        {
            _from = from;
            _to = to;
            _duration = duration;
            _repeated = repeated;
            _repeatMode = repeatMode;

            _direction = 1;
            _currentTime = 0;
        }

        public void Update()
        {
            _currentTime += Time.deltaTime;
            // Loops in case one long frame spans several periods. PingPong flips direction each
            // period, Normal always resumes forward, and a non-repeating tween clamps at the end,
            // which also ends the loop.
            while (_currentTime > _duration)
            {
                if (_repeated)
                {
                    _currentTime -= _duration;

                    if (_repeatMode == RepeatMode.PingPong)
                    {
                        _direction *= -1;
                    }
                    else
                    {
                        _direction = 1;
                    }
                }
                else
                {
                    _currentTime = _duration;
                }
            }
        }

        public float GetCurrentValue()
        {
            if (_direction >= 0)
            {
                return _from + (_to - _from) * (_currentTime / _duration);
            }

            // The backward direction runs from _to toward _from. For example, a 0-to-10 PingPong
            // tween over 1 s reads 7 at 1.3 s: the direction has flipped and 0.3 s remain in the
            // period.
            return _to + (_from - _to) * (_currentTime / _duration);
        }

        /// <summary>
        /// 将动画进度调到起始状态，以便重新开始动画。
        /// </summary>
        public void ResetCurrentTime()
        {
            // Leaves the direction unchanged, so a ping-pong tween reset while running backward
            // restarts from _to.
            _currentTime = 0;
        }

        public void SetCurrentTimeFinished()
        {
            _currentTime = _duration;
        }
    }
}
