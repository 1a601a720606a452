/*
 * Rocks the object by setting its Z rotation from a tween that ping-pongs between -10 and 10
 * degrees, taking one second per sweep.
 */
using UnityEngine;
using Utils;

namespace Game
{
    public class BtnDuobao : MonoBehaviour
    {
        private PoorTween _tween;
    
        private void Awake()
        {
            _tween = new PoorTween(-10, 10, 1, true,
                PoorTween.RepeatMode.PingPong);
        }

        private void Update()
        {
            _tween.Update();
            transform.localRotation = Quaternion.Euler(new Vector3(0, 0, _tween.GetCurrentValue()));
        }
    }
}
