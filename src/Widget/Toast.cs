/*
 * A single toast message driven by a four-state machine in Update: it fades and slides in, stays,
 * then fades and slides out. ToastManager creates it with Create, starts it with ShowText and may
 * end it early with HideText. One non-repeating 0.2 s tween is reused for both transitions and
 * reset at each start. When fade-out ends, the toast deactivates and hands itself back to its
 * manager for reuse.
 */
using Utils;
using UnityEngine;

namespace Widget
{
    public class Toast : MonoBehaviour
    {
        private ToastManager _toastManager;
    
        private SpriteRenderer _spriteRenderer;
        private TextMesh _textMesh;
    
        private const float DisplayTime = 2;

        private int _state; // 0:hide, 1:showing, 2:show, 3:hiding
        private Vector3 _startPosition;
        private float _moveDistance;

        private float _currentDisplayTime;

        private PoorTween _tween;

        public static Toast Create(GameObject prefabToast, ToastManager toastManager)
        {
            // Instantiate runs Awake, which deactivates the toast before the manager reference is
            // assigned below.
            var objToast = Instantiate(prefabToast, toastManager.transform).transform;
            objToast.name = "Toast";
            var toast = objToast.GetComponent<Toast>();
            toast._toastManager = toastManager;
            return toast;
        }

        private void Awake()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
            _textMesh = transform.Find("Text").GetComponent<TextMesh>();

            gameObject.SetActive(false);
        
            _tween = new PoorTween(0, 1, 0.2f, false, PoorTween.RepeatMode.Normal);
        }

        public string Text()
        {
            return _textMesh.text;
        }

        public void ShowText(string text, Vector3 displayPosition, float moveDistance)
        {
            _textMesh.text = text;

            // Sums the glyph advances to size the background, after a dynamic font has loaded the
            // text's characters; characters missing from the font add nothing.
            _textMesh.font.RequestCharactersInTexture(text, _textMesh.fontSize, _textMesh.fontStyle);
            var width = 0.0f;
            foreach (var ch in _textMesh.text)
            {
                if (_textMesh.font.GetCharacterInfo(ch, out var ci, _textMesh.fontSize, _textMesh.fontStyle))
                {
                    width += ci.advance;
                }
            }

            // Advances are summed in font units and scaled. For example, a total of 50 with
            // characterSize 0.1 gives 0.5, and the background becomes 0.7 wide after the 0.2
            // margin; its height is kept.
            width = width * _textMesh.characterSize * 0.1f;
            _spriteRenderer.size = new Vector2(width + 0.2f, _spriteRenderer.size.y);

            // The toast starts moveDistance below displayPosition in local space and rises to
            // displayPosition during fade-in.
            _startPosition = displayPosition + Vector3.down * moveDistance;
            _moveDistance = moveDistance;

            _currentDisplayTime = DisplayTime;
        
            gameObject.SetActive(true);
            transform.localPosition = _startPosition;
            _state = 1;
        
            _tween.ResetCurrentTime();
        }

        public void HoldText()
        {
            // Only extends the stay while the toast is fully shown; during fade-in the full
            // DisplayTime is still waiting.
            if (_state == 2)
            {
                _currentDisplayTime = DisplayTime;
            }
        }

        public void HideText()
        {
            // Ignored when the toast is hidden or already fading out, so repeated calls do not
            // restart the fade-out.
            if (_state == 1 || _state == 2)
            {
                _state = 3;
                _tween.ResetCurrentTime();
            }
        }

        private void Update()
        {
            if (_state == 1)
            {
                _tween.Update();
                var t = _tween.GetCurrentValue();
                var c = _spriteRenderer.color;
                c.a = t;
                _spriteRenderer.color = c;
                var tc = _textMesh.color;
                tc.a = t;
                _textMesh.color = tc;
                transform.localPosition = _startPosition + Vector3.up * _moveDistance * t;
                // A non-repeating tween clamps at its end, so t reaches exactly 1 after 0.2 s and
                // this state change is guaranteed.
                if (t >= 1)
                {
                    _state = 2;
                }
            }
            else if (_state == 2)
            {
                _currentDisplayTime = _currentDisplayTime - Time.deltaTime;
                if (_currentDisplayTime <= 0)
                {
                    HideText();
                }
            }
            else if (_state == 3)
            {
                _tween.Update();
                // Inverts the same 0-to-1 tween, so alpha and offset fall from 1 to 0 and the
                // toast slides back down while fading.
                var t = 1 - _tween.GetCurrentValue();
                var c = _spriteRenderer.color;
                c.a = t;
                _spriteRenderer.color = c;
                var tc = _textMesh.color;
                tc.a = t;
                _textMesh.color = tc;
                transform.localPosition = _startPosition + Vector3.up * _moveDistance * t;
                if (t <= 0)
                {
                    _state = 0;
                    gameObject.SetActive(false);
                    // Adds this toast to the pool; the manager clears it as current only if it
                    // still is current.
                    _toastManager.RecycleToast(this);
                }
            }
        }
    }
}
