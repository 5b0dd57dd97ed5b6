/*
 * Holds two fixed GUID message ids for starting ARKit and face tracking from the editor, built
 * fresh on each read, plus a component that stores hit settings with no behavior.
 */
using System;
using UnityEngine;
using UnityEngine.XR.iOS;

namespace UnityEngine.XR.iOS
{
    public static class SubMessageIds 
    {
        public static Guid editorInitARKit
        {
            get{ return new Guid("2e5d7c45-daef-474d-bf55-1f02f0a10b69");}
        }

        public static Guid editorInitARKitFaceTracking
        {
            get{ return new Guid("3e86ccf6-93c6-4b07-b78f-0a60f6ed4a7a");}
        }
    }

    public class EditorHitTest : MonoBehaviour
    {
        public Transform m_HitTransform;
        public LayerMask collisionLayerMask;
        public float maxRayDistance = 30.0f;

    }
}
