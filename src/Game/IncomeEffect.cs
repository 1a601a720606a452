/*
 * Flies one income icon, a coin or a plant, from a field to a UI target. Create instantiates the
 * prefab and sets its start, target, delay and sprite. Update then runs a state machine: wait out
 * the delay, drift up-left for 0.3 s, drop down-left for 0.3 s, then home in on the target and
 * destroy itself.
 */
using UnityEngine;
using Preload;

namespace Game
{
    public class IncomeEffect : MonoBehaviour
    {
        private Vector3 _speed = Vector3.zero;
        private SpritePreload _spritePreload;
        private Vector3 _toPosition;
        /// <summary>
        /// 0 waits for the delay, 1 rises, 2 falls, 3 homes in, and 4 has been destroyed.
        /// </summary>
        private int _state;
        private float _timer;
        private float _speedTime;

        public static void Create(GameObject prefab, Transform objParent, int sprType, Vector3 fromPosition, Vector3 toPosition, float delayTime)
        {
            var objIncomeEffect = Instantiate(prefab, objParent).transform;
            objIncomeEffect.position = fromPosition;
            var incomeEffect = objIncomeEffect.GetComponent<IncomeEffect>();
            incomeEffect._toPosition = toPosition;
            incomeEffect._state = 0;
            incomeEffect._timer = delayTime;
            var image = objIncomeEffect.GetComponent<SpriteRenderer>();
            if (sprType == -1)
            {
                // This relies on Awake having already set _spritePreload during Instantiate.
                image.sprite = incomeEffect._spritePreload.GetIconMoneyMode();
                objIncomeEffect.localScale = Vector3.one;
            }
            else
            {
                // Plant icons are indexed by field number and drawn at half scale.
                image.sprite = incomeEffect._spritePreload.plantIcons[sprType];
                objIncomeEffect.localScale = Vector3.one * 0.5f;
            }
        }

        private void Awake()
        {
            _spritePreload = SpritePreload.Get();
        }

        private void Update()
        {
            if (_state == 0)
            {
                if (_timer <= 0)
                {
                    _state = 1;
                    _timer = 0.3f;
                    _speed = new Vector3(Random.Range(-0.01f, -0.02f), Random.Range(0.03f, 0.04f), 0);
                }
            }
            else if (_state == 1)
            {
                transform.position += _speed;
                if (_timer <= 0)
                {
                    _state = 2;
                    _timer = 0.3f;
                    _speed = new Vector3(Random.Range(-0.01f, -0.02f), Random.Range(-0.03f, -0.04f), 0);
                }
            }
            else if (_state == 2)
            {
                transform.position += _speed;
                if (_timer <= 0)
                {
                    _state = 3;
                }
            }
            else if (_state == 3)
            {
                var selfPosition = transform.position;
                if (Vector3.Distance(_toPosition, selfPosition) <= 0.01f)
                {
                    _state = 4;
                    Destroy(gameObject);
                }
                else
                {
                    _speedTime += Time.deltaTime;
                    // _speedTime keeps growing, so each frame covers a larger share of the
                    // remaining distance. Once it reaches 1 the icon lands on the target and is
                    // destroyed on the next frame.
                    transform.position = Vector3.Lerp(selfPosition, _toPosition, _speedTime);
                }
            }

            // The timer counts down in every state, so the delay from Create counts from the first
            // frame.
            _timer -= Time.deltaTime;
        }
    }
}
