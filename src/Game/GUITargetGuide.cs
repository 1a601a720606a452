/*
 * Makes a guide marker wobble around its starting local position along its right axis, driven by a
 * ping-pong tween between -10 and 10.
 */
using UnityEngine;
using Utils;

namespace Game
{
    public class GUITargetGuide : MonoBehaviour
    {
        private Vector3 _rawPosition;
        private PoorTween _tween;
        
        private void Awake()
        {
            _rawPosition = transform.localPosition;
            _tween = new PoorTween(-10f, 10f, 0.2f, true, PoorTween.RepeatMode.PingPong);
        }
        
        private void Update()
        {
            _tween.Update();
            transform.localPosition = _rawPosition + transform.right * _tween.GetCurrentValue();
        }
    }
}
