using System;
using System.Collections.Generic;
using UnityEngine;

namespace Loader
{
    /// <summary>
    /// A loader that downloads models (targets) and keeps them under itself: one is selected,
    /// each has its parts/materials configuration and its scenes.
    /// </summary>
    public class DownloadBase : LoaderBase
    {
        public enum LoadType
        {
            CONFIG,
            DATABASE,
            MODEL,
        }

        public Action<LoadType, string> OnBeforeEvent;
        public Action<LoadType, string, int> OnAfterEvent;
        public Action<LoadType, string, long, long> OnUpdateEvent;

        protected Dictionary<string, GameObject> mTargets = new Dictionary<string, GameObject>();
        protected Dictionary<string, ConfigData> mConfigs = new Dictionary<string, ConfigData>();
        protected KeyValuePair<string, GameObject> mSelect;
        protected int mClearFlag = 0xff;

        public virtual void OnFirstCreate() { }

        public virtual void OnNonFirstCreate() { }

        public GameObject getSelectTarget()
        {
            return mSelect.Value;
        }

        public KeyValuePair<string, GameObject> getSelectTargetId()
        {
            return mSelect;
        }

        public GameObject getTarget(string id)
        {
            GameObject target;
            return id != null && mTargets.TryGetValue(id, out target) ? target : null;
        }

        /// <summary>
        /// Selects one of the loaded targets.
        /// </summary>
        public void setTarget(GameObject target)
        {
            foreach (var pair in mTargets)
            {
                if (pair.Value == target)
                {
                    mSelect = pair;
                    return;
                }
            }
        }

        public ConfigData getConfigData(string id)
        {
            ConfigData data;
            return id != null && mConfigs.TryGetValue(id, out data) ? data : null;
        }

        /// <summary>
        /// Which parts of the loader's state ClearCache and a page's exit clear (bit mask).
        /// </summary>
        public void setClearFlag(int flag)
        {
            mClearFlag = flag;
        }

        public void ResetModel()
        {
            GameObject target = getSelectTarget();
            if (target != null)
            {
                target.transform.localPosition = Vector3.zero;
                target.transform.localRotation = Quaternion.identity;
                target.transform.localScale = Vector3.one;
            }
        }

        public void ResetGesture() { }

        public void ResetBoxCollider() { }

        public void LoadTarget(string id, Action<string> onSuccess = null, Action<string, long, long> onProgress = null, Action<string, int, string> onFail = null)
        {
        }

        public void DownloadTarget(string id, Action<string> onSuccess = null, Action<string, long, long> onProgress = null, Action<string, int, string> onFail = null)
        {
        }

        public int getAllSceneCnt(string id)
        {
            return getAllSceneNames(id).Count;
        }

        public List<string> getAllSceneNames(string id)
        {
            return new List<string>();
        }

        public int getCurSceneIdx(string id)
        {
            return 0;
        }

        public void SwitchScene(string id, string scene) { }

        /// <summary>
        /// Moves the selected target to its next (true) or previous scene.
        /// </summary>
        public void SwitchScene(bool next) { }
    }
}
