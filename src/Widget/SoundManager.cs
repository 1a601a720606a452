/*
 * Plays fixed sound clips through the AudioSource on the same object. Get returns a manager found
 * in the scene, or else instantiates the Resources prefab, so that prefab must carry an
 * AudioSource.
 */
using UnityEngine;

namespace Widget
{
    public class SoundManager : MonoBehaviour
    {
        public AudioClip sfxButton;
        public AudioClip sfxGetGold;
        public AudioClip sfxSpend;
        public AudioClip sfxSuccess;
        public AudioClip sfxFail;

        private AudioSource _audioSource;

        public static SoundManager Get()
        {
            var result = FindObjectOfType<SoundManager>();
            if (result == null)
            {
                var soundManagerPrefab =
                    Instantiate(Resources.Load<GameObject>("Prefabs/Widget/SoundManager"));
                soundManagerPrefab.name = "SoundManager";
                result = soundManagerPrefab.GetComponent<SoundManager>();
            }

            return result;
        }

        private void Awake()
        {
            // Awake runs during Instantiate for an active prefab, so a manager just created by Get
            // can play sounds at once.
            _audioSource = gameObject.GetComponent<AudioSource>();
        }

        public void PlaySfxButton()
        {
            // PlayOneShot layers clips on the one source, so rapid calls overlap rather than
            // cutting each other off; the other Play methods behave the same way.
            _audioSource.PlayOneShot(sfxButton);
        }
        
        public void PlaySfxGetGold()
        {
            _audioSource.PlayOneShot(sfxGetGold);
        }
        
        public void PlaySfxSpend()
        {
            _audioSource.PlayOneShot(sfxSpend);
        }
        
        public void PlaySfxSuccess()
        {
            _audioSource.PlayOneShot(sfxSuccess);
        }
        
        public void PlaySfxFail()
        {
            _audioSource.PlayOneShot(sfxFail);
        }
    }
}
