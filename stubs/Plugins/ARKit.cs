// Stand-in for the ARKit plug-in (UnityEngine.XR.iOS), beside the repo's own EditorHitTest: no
// tracking here. Hit tests answer the plane the host or a test sets (DetectedPlane); support is
// ARKitSessionConfiguration.Supported.
using System.Collections.Generic;

namespace UnityEngine.XR.iOS
{
    public enum UnityARAlignment { UnityARAlignmentGravity, UnityARAlignmentGravityAndHeading, UnityARAlignmentCamera }
    public enum UnityARPlaneDetection { None = 0, Horizontal = 1, Vertical = 2, HorizontalAndVertical = 3 }
    public enum UnityARSessionRunOption { ARSessionRunOptionResetTracking = 1, ARSessionRunOptionRemoveExistingAnchors = 2 }
    public enum ARHitTestResultType : long { ARHitTestResultTypeFeaturePoint = 1, ARHitTestResultTypeExistingPlane = 8, ARHitTestResultTypeExistingPlaneUsingExtent = 16 }

    public struct ARPoint { public double x; public double y; }

    public struct ARHitTestResult
    {
        public ARHitTestResultType type;
        public double distance;
        public Matrix4x4 worldTransform;
    }

    public class ARKitSessionConfiguration
    {
        /// <summary>Whether the device supports ARKit (set by the host or a test).</summary>
        public static bool Supported = false;
        public bool IsSupported { get { return Supported; } }
    }

    public class ARKitWorldTrackingSessionConfiguration : ARKitSessionConfiguration
    {
        public UnityARAlignment alignment;
        public UnityARPlaneDetection planeDetection;
        public bool getPointCloudData, enableLightEstimation;
        public ARKitWorldTrackingSessionConfiguration(UnityARAlignment alignment, UnityARPlaneDetection planeDetection, bool getPointCloudData, bool enableLightEstimation)
        {
            this.alignment = alignment; this.planeDetection = planeDetection; this.getPointCloudData = getPointCloudData; this.enableLightEstimation = enableLightEstimation;
        }
    }

    public class UnityARSessionNativeInterface
    {
        static readonly UnityARSessionNativeInterface s_Session = new UnityARSessionNativeInterface();
        /// <summary>The plane the camera sees (set by the host or a test); null: none.</summary>
        public static Pose? DetectedPlane;
        public ARKitWorldTrackingSessionConfiguration config { get; private set; }

        public static UnityARSessionNativeInterface GetARSessionNativeInterface() { return s_Session; }
        /// <summary>
        /// runOptions is ignored here: only the config is stored, whereas ARKit resets tracking or
        /// removes anchors as the options ask.
        /// </summary>
        public void RunWithConfigAndOptions(ARKitWorldTrackingSessionConfiguration config, UnityARSessionRunOption runOptions) { this.config = config; }
        /// <summary>
        /// The screen point is ignored, distance stays 0 and the result's type is the whole
        /// requested mask, whereas ARKit casts from the point and tags each hit with the single
        /// type it found.
        /// </summary>
        public List<ARHitTestResult> HitTest(ARPoint point, ARHitTestResultType types)
        {
            var results = new List<ARHitTestResult>();
            if (DetectedPlane != null)
                results.Add(new ARHitTestResult { type = types, worldTransform = Matrix4x4.TRS(DetectedPlane.Value.position, DetectedPlane.Value.rotation, Vector3.one) });
            return results;
        }
    }

    public static class UnityARMatrixOps
    {
        public static Vector3 GetPosition(Matrix4x4 matrix) { return matrix.position; }
        public static Quaternion GetRotation(Matrix4x4 matrix) { return matrix.rotation; }
    }
}
