using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Loader
{
    /// <summary>
    /// The DIY page's loader: several models at once, copied and deleted by the user.
    /// </summary>
    public class DownloadUser : DownloadBase
    {
        protected int mCopies = 0;

        /// <summary>
        /// Model id -> how many of it are placed, with 0 for the downloaded models not placed.
        /// </summary>
        public Dictionary<string, int> getLoadedItems()
        {
            string models = Application.persistentDataPath + "/torvatix/caches/models/";
            if (Directory.Exists(models))
            {
                foreach (string dir in Directory.GetDirectories(models))
                {
                    string id = Path.GetFileName(dir);
                    if (!mLoaded.ContainsKey(id) && isDownloaded(id))
                    {
                        mLoaded[id] = 0;
                    }
                }
            }
            return mLoaded;
        }

        /// <summary>
        /// Places a copy of a model ("id_n") and picks it.
        /// </summary>
        public GameObject cloneTarget(string id)
        {
            GameObject source = getTarget(id);
            if (source == null)
            {
                return null;
            }
            string key = id + "_" + (++mCopies);
            GameObject copy = Instantiate(source, transform) as GameObject;
            copy.name = key;
            mTargets[key] = copy;
            mConfigs[key] = getConfigData(id);
            mLoaded[id] = mLoaded.ContainsKey(id) ? mLoaded[id] + 1 : 1;
            setTarget(copy);
            return copy;
        }

        /// <summary>
        /// Removes the picked model; false when none is picked.
        /// </summary>
        public bool deleteTarget()
        {
            if (getSelectTarget() == null)
            {
                return false;
            }
            remove(getSelectTargetId().Key);
            return true;
        }

        public void clearTargets()
        {
            foreach (string id in new List<string>(mTargets.Keys))
            {
                remove(id);
            }
        }
    }
}
