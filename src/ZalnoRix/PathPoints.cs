namespace ZalnoRix {
    using UnityEngine;

    /// <summary>
    /// A control point of the path, local to the animator's transform.
    /// </summary>
    [System.Serializable]
    public class CONTROLPOINT {
        public Vector3 Position;
        public float Weight = 1f;
        public float Degree = 4f;

        public CONTROLPOINT(Vector3 position) {
            Position = position;
        }
    }

    /// <summary>
    /// A point on the spline with the rotation, scale, field of view and focus used between points.
    /// </summary>
    [System.Serializable]
    public class SPLINEPOINT {
        public Vector3 Position;
        public Vector3 Tangent;
        public Quaternion Rotation = Quaternion.identity;
        public float TangentRotation;
        public Vector3 Scale = Vector3.one;
        public float Fov = 60f;
        public float FocalDistance;
    }

    /// <summary>
    /// A point in time along the path; when Flag is set, crossing Time raises the timer event.
    /// The points start evenly spaced, point i at i tenths.
    /// </summary>
    [System.Serializable]
    public class TIMERPOINT {
        public bool Flag;
        public float Time;

        public TIMERPOINT(int id) {
            Time = id / 10f;
        }
    }
}
