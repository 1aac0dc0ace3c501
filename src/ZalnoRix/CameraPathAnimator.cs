namespace ZalnoRix {
    using UnityEngine;

    /// <summary>
    /// Runs a CameraPathAnimatorLibrary: moves ControlledGameObject along the path, whose points
    /// are relative to this object's transform.
    /// </summary>
    public class CameraPathAnimator : MonoBehaviour {
        public GameObject ControlledGameObject;
        public CameraPathAnimatorLibrary Library;

        void Awake() {
            Library = new CameraPathAnimatorLibrary(new DeptOfFieldWrapper(), transform);
            Library.ControlledGameObject = ControlledGameObject;
        }

        void Start() {
            Library.Start();
        }

        void Update() {
            Library.Update();
        }
    }
}
