/*
 * Sways the object back and forth along its right direction around the local position captured in
 * Awake, offset each frame by a looping ping-pong tween value.
 */
using UnityEngine;
using Utils;

namespace Game
{

    public class SpriteTargetGuide : MonoBehaviour
    {

        private Vector3 _rawPosition;
        private PoorTween _tween;
        
        private void Awake()
        {
            _rawPosition = transform.localPosition;
            _tween = new PoorTween(-0.2f, 0.2f, 0.2f, true, PoorTween.RepeatMode.PingPong);
        }

        // Update is called once per frame
        private void Update()
        {
            _tween.Update();
            transform.localPosition = _rawPosition + transform.right * _tween.GetCurrentValue();
        }
    }

}
