/*
 * Spins the object about Z at 90 degrees per second while its uniform scale ping-pongs between 1
 * and 0.8, one second each way.
 */
using UnityEngine;
using Utils;

namespace Game
{
    public class BtnDailyDividendEffect : MonoBehaviour
    {
        private PoorTween _tween;
    
        private void Awake()
        {
            _tween = new PoorTween(1, 0.8f,
                1, true, PoorTween.RepeatMode.PingPong);
        }

        private void Update()
        {
            var a = transform.localEulerAngles;
            a.z += 90 * Time.deltaTime;
            transform.localEulerAngles = a;
        
            _tween.Update();
            // The scale is set absolutely rather than relative to the original, so any scale set
            // in the editor is overwritten.
            transform.localScale = Vector3.one * _tween.GetCurrentValue();
        }
    }
}
