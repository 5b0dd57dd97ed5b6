using System.Collections.Generic;
using UnityEngine;

namespace Loader
{
    /// <summary>
    /// The DIY page's loader: several targets at once, copied and deleted by the user.
    /// </summary>
    public class DownloadUser : DownloadBase
    {
        public Dictionary<string, int> getLoadedItems()
        {
            Dictionary<string, int> items = new Dictionary<string, int>();
            foreach (string id in mTargets.Keys)
            {
                items[id] = 1;
            }
            return items;
        }

        public GameObject cloneTarget(string id)
        {
            return null;
        }

        public bool deleteTarget()
        {
            return false;
        }

        public void clearTargets() { }

        public void ClearCache(int flag) { }
    }
}
