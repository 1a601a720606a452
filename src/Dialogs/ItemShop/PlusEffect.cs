/*
 * Spawns a floating "+count" label that drifts upward from its start position and fades before
 * destroying itself.
 */
using UnityEngine;
using UnityEngine.UI;
using Preload;
using Utils;

namespace Dialogs.ItemShop
{
    public class PlusEffect : MonoBehaviour
    {
        private Vector3 _startPosition;
        private PoorTween _tween;

        public static void Create(GameObject prefab, Transform objParent, Vector3 startPosition, int count)
        {
            Transform trans = Instantiate(prefab, objParent).transform;
            trans.position = startPosition;
            trans.GetComponent<Text>().text = "+" + count;
            // Create runs after Instantiate has already called Awake but before the first Update,
            // so the start position is in place when movement begins.
            trans.GetComponent<PlusEffect>()._startPosition = startPosition;
        }

        private void Awake()
        {
            _tween = new PoorTween(2f, 0f, 2f, false, PoorTween.RepeatMode.Normal);
        }

        private void Update()
        {
            _tween.Update();
            var v = _tween.GetCurrentValue();
            // The upward offset is (2 - v) / 4: a v of 2 leaves the label at the start, and a v of
            // 0 puts it 0.5 units higher.
            transform.position = _startPosition + Vector3.up * (2 - v) / 4;
            var text = GetComponent<Text>();
            var c = text.color;
            // Opacity stays at 1 while v is at least 1, then equals v, reaching 0 on the frame the
            // object is destroyed.
            if (v < 1)
            {
                c.a = v;
            }
            else
            {
                c.a = 1;
            }
            text.color = c;
            if (v <= 0)
            {
                Destroy(gameObject);
            }
        }
    }
}
