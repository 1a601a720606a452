/*
 * Spins its object about the local z axis at 90 degrees per second, independent of frame rate.
 */
using UnityEngine;

namespace Dialogs.InvestFund
{
    public class Twinkle : MonoBehaviour
    {
        // Update is called once per frame
        private void Update()
        {
            var angle = transform.localEulerAngles;
            angle.z += 90 * Time.deltaTime;
            transform.localEulerAngles = angle;
        }
    }
}
