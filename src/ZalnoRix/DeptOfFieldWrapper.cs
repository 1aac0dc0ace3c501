/*
 * Receives focal distances from CameraPathAnimatorLibrary through SetFocalDistanceCallback;
 * GetFocalDistanceCallback returns zero.
 */
namespace ZalnoRix {
    using UnityEngine;
        
    [System.Serializable]
    public class DeptOfFieldWrapper {
	    public DeptOfFieldWrapper()
	    {
	    }

        public float GetFocalDistanceCallback(GameObject gameObject) {
            
            return 0.0f;
        }

        public void SetFocalDistanceCallback(GameObject gameObject, float focalDistance) {
            
        }
    }
}
