// Stand-in for the GoogleARCore plug-in: no camera or tracking here. The session's support answer
// (Session.Availability) and the plane that plane detection and hit tests find (Frame.DetectedPlane)
// are set by the host or a test; with no plane set, nothing is hit.
using System.Collections;
using UnityEngine;

namespace GoogleARCore
{
    public enum ApkAvailabilityStatus
    {
        UnknownError = 0, UnknownChecking = 1, UnknownTimedOut = 2, UnsupportedDeviceNotCapable = 100,
        SupportedNotInstalled = 201, SupportedApkTooOld = 202, SupportedInstalled = 203
    }
    public enum ApkInstallationStatus { Uninitialized, Requested, Success, Error }
    public enum DetectedPlaneFindingMode { Disabled = 0, Horizontal = 1, Vertical = 2, HorizontalAndVertical = 3 }
    public enum TrackableHitFlags { None = 0, PlaneWithinBounds = 2, PlaneWithinPolygon = 4, Default = 6 }

    public class AsyncTask<T>
    {
        public bool IsComplete { get; private set; } = true;
        public T Result { get; private set; }
        public AsyncTask(T result) { Result = result; }
        public CustomYieldInstruction WaitForCompletion() { return new WaitUntil(() => IsComplete); }
    }

    public class ARCoreSessionConfig
    {
        public DetectedPlaneFindingMode PlaneFindingMode = DetectedPlaneFindingMode.HorizontalAndVertical;
    }

    public class ARCoreSession : MonoBehaviour
    {
        public ARCoreSessionConfig SessionConfig = new ARCoreSessionConfig();
    }

    public class Trackable { }

    public struct TrackableHit
    {
        public Pose Pose { get; internal set; }
        public float Distance { get; internal set; }
        public TrackableHitFlags Flags { get; internal set; }
        public Trackable Trackable { get; internal set; }
    }

    public static class Session
    {
        /// <summary>What the device answers about ARCore (set by the host or a test).</summary>
        public static ApkAvailabilityStatus Availability = ApkAvailabilityStatus.SupportedInstalled;
        public static AsyncTask<ApkAvailabilityStatus> CheckApkAvailability() { return new AsyncTask<ApkAvailabilityStatus>(Availability); }
        public static AsyncTask<ApkInstallationStatus> RequestApkInstallation(bool userRequested) { return new AsyncTask<ApkInstallationStatus>(ApkInstallationStatus.Requested); }
    }

    public static class Frame
    {
        /// <summary>The plane the camera sees (set by the host or a test); null: none.</summary>
        public static Pose? DetectedPlane;
        public static bool Raycast(float x, float y, TrackableHitFlags filter, out TrackableHit hitResult)
        {
            hitResult = new TrackableHit();
            if (DetectedPlane == null) return false;
            hitResult = new TrackableHit { Pose = DetectedPlane.Value, Flags = TrackableHitFlags.PlaneWithinPolygon, Trackable = new Trackable() };
            return true;
        }
    }
}
