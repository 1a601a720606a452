/*
 * Makes the banner title pulse: each frame it adds a ping-pong PoorTween value, created with -0.1
 * and 0, to every axis of the scale captured in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using Preload;
using Utils;

namespace Dialogs.InvestFund
{
    public class BannerTitle : MonoBehaviour
    {
        private Vector3 _rawScale;
        private PoorTween _tween;

        private void Awake()
        {
            _rawScale = transform.localScale;
            _tween = new PoorTween(-0.1f, 0f, 0.6f, true, PoorTween.RepeatMode.PingPong);
        }

        private void Update()
        {
            _tween.Update();
            transform.localScale = _rawScale + Vector3.one * _tween.GetCurrentValue();
        }
    }
}
