/*
 * Drives the title screen. It preloads GameScene in the background with activation held back, and
 * fills a progress bar capped by both a one-second tween and the real load progress. Once the bar
 * is full, it switches scenes only if the service reports ready; otherwise it shows a no-network
 * alert whose retry button checks again after three seconds. The _loadFinished flag makes Update
 * trigger the check only once, so later checks come only from retry.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utils;
using GARTALIO;

namespace Title
{
    public class TitleScene : MonoBehaviour
    {
        private Transform _objLoadingProgress;
        private Transform _objAlertNoNetwork;
        private Transform _objCheckNetwork;

        private AsyncOperation _gameSceneLoader;
        private PoorTween _tweenLoading;

        private bool _loadFinished;

        private void Awake()
        {
            var objUI = GameObject.Find("UI").transform;
            _objLoadingProgress = objUI.Find("Loading/Progress");
            _objAlertNoNetwork = objUI.Find("AlertNoNetwork");
            _objCheckNetwork = objUI.Find("CheckNetwork");
            
            _tweenLoading = new PoorTween(0, 1.1f, 1, false,
                PoorTween.RepeatMode.Normal);
        }

        private void Start()
        {
            StartCoroutine(LoadGameSceneAsync());
        }

        private IEnumerator LoadGameSceneAsync()
        {
            _gameSceneLoader = SceneManager.LoadSceneAsync("GameScene");
            _gameSceneLoader.allowSceneActivation = false;
            // With activation held back, isDone stays false until activation is allowed, so this
            // loop keeps the coroutine alive until the scene switch.
            while (!_gameSceneLoader.isDone)
            {
                yield return null;
            }
        }

        private void Update()
        {
            _tweenLoading.Update();
            var progress = Mathf.Min(_tweenLoading.GetCurrentValue(),
                _gameSceneLoader == null ? 0 : _gameSceneLoader.progress / 0.9f);
            _objLoadingProgress.GetComponent<Image>().fillAmount = progress;

            if (_loadFinished || progress < 1) return;

            _loadFinished = true;
            CheckAndLoadGameScene();
        }

        private void CheckAndLoadGameScene()
        {
            if (GartaLioClient.CoreApi.IsServiceReady())
            {
                _gameSceneLoader.allowSceneActivation = true;
            }
            else
            {
                _objAlertNoNetwork.gameObject.SetActive(true);
            }

            _objCheckNetwork.gameObject.SetActive(false);
        }

        public void OnAlertNoNetworkBtnRetryClick()
        {
            _objAlertNoNetwork.gameObject.SetActive(false);
            _objCheckNetwork.gameObject.SetActive(true);
            // Invoke finds the method by its name string, so renaming CheckAndLoadGameScene would
            // stop retries without any compile error.
            Invoke("CheckAndLoadGameScene", 3);
        }
    }
}
