/*
 * Makes the object pulse by adding a ping-pong tween offset to its original scale every frame.
 */
using UnityEngine;
using Utils;

namespace Game
{
    public class BtnBufferAddSpeed : MonoBehaviour
    {
        private Vector3 _rawScale;

        private PoorTween _tween;

        private void Awake()
        {
            _rawScale = transform.localScale;
            // The offset swings between -0.1 and 0.1, taking 0.6 s each way, so a starting scale
            // of 1 oscillates between 0.9 and 1.1.
            _tween = new PoorTween(-0.1f, 0.1f, 0.6f, true,
                PoorTween.RepeatMode.PingPong);
        }

        private void Update()
        {
            _tween.Update();
            transform.localScale = _rawScale + Vector3.one * _tween.GetCurrentValue();
        }
    }
}
