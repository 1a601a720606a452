/*
 * Keeps an orthographic camera's visible half-width at mapRadius by recomputing its size from the
 * screen aspect every frame.
 */
using UnityEngine;

namespace Utils
{
    public class CameraResolutionAdapter : MonoBehaviour
    {
        public float mapRadius = 2;
        
        private Camera _camera;

        private void Awake()
        {
            _camera = GetComponent<Camera>();
        }

        private void Start()
        {
            AdjustCamera();
        }

        private void Update()
        {
            AdjustCamera();
        }
    
        private void AdjustCamera()
        {
            // For example, mapRadius 2 on a 1080x1920 portrait screen gives an orthographic size
            // of about 3.56.
            _camera.orthographicSize = mapRadius * Screen.height / Screen.width;
        }

        private void Reset()
        {
            GetComponent<Camera>().orthographicSize = 3.6f;
        }
    }
}
