/*
 * Flies a money icon from a start position to a target after a delay, then destroys itself once it
 * arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using Preload;

namespace Dialogs.RedeemShop
{
    public class IncomeEffect : MonoBehaviour
    {
        private Vector3 _toPosition;
        private float _delayTime;
        private float _speedTime;

        public static void Create(GameObject prefab, Transform objParent, Vector3 fromPosition, Vector3 toPosition, float delayTime)
        {
            Transform trans = Instantiate(prefab, objParent).transform;
            trans.position = fromPosition;
            IncomeEffect effect = trans.GetComponent<IncomeEffect>();
            effect._toPosition = toPosition;
            effect._delayTime = delayTime;
        }

        private void Awake()
        {
            GetComponent<Image>().sprite = SpritePreload.Get().GetIconMoneyMode();
        }

        private void Update()
        {
            if (_delayTime > 0)
            {
                // The frame on which the delay runs out still returns here, so movement starts on
                // the following frame.
                _delayTime -= Time.deltaTime;
                return;
            }
            Vector3 p = transform.position;
            // Arrival means being within 0.01 units and is checked before moving, so the object is
            // removed on the frame after it gets that close.
            if (Vector3.Distance(_toPosition, p) <= 0.01f)
            {
                Destroy(gameObject);
                return;
            }
            _speedTime += Time.deltaTime;
            // Lerps from the current position with t equal to the time spent moving, so once
            // _speedTime reaches 1 the icon lands exactly on the target.
            transform.position = Vector3.Lerp(p, _toPosition, _speedTime);
        }
    }
}
