/*
 * Downloads and caches the two files of the named image-target database. While the component is
 * enabled it activates that set in the object tracker, and it deactivates the set on disable.
 * DownloadDevice calls DownloadDatabase and watches its progress through OnUpdateEvent.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace Loader
{
    /// <summary>
    /// The scene's image-target database: DataSet at CoreConfig.ModelUrl/databases/ (.xml and
    /// .dat), cached under persistentDataPath/torvatix/caches/databases/. It is tracked while this
    /// loader is switched on.
    /// </summary>
    public class DownloadGlobal : DownloadBase
    {
        public string DataSet = "prinovio";
        protected Vuforia.DataSet mDataSet;

        protected string dataSetPath()
        {
            // Path without extension; DownloadDatabase adds .xml and .dat, and OnEnable loads from
            // the bare path, so both must stay in step.
            return Application.persistentDataPath + "/torvatix/caches/databases/" + DataSet;
        }

        /// <summary>
        /// Downloads the database files that are not cached yet; progress goes to OnUpdateEvent.
        /// </summary>
        public IEnumerator DownloadDatabase(Action<bool> onDone)
        {
            bool ok = true;
            Directory.CreateDirectory(Path.GetDirectoryName(dataSetPath()));
            foreach (string ext in new[] { ".xml", ".dat" })
            {
                // A cached file is never downloaded again, so a replaced database needs its cache
                // removed.
                if (File.Exists(dataSetPath() + ext))
                {
                    continue;
                }
                using (UnityWebRequest request = UnityWebRequest.Get(CoreConfig.ModelUrl + "/databases/" + DataSet + ext))
                {
                    UnityWebRequestAsyncOperation op = request.SendWebRequest();
                    while (!op.isDone)
                    {
                        if (OnUpdateEvent != null)
                        {
                            // Progress as a percentage of 100: a downloadProgress of 0.42 reports
                            // 42.
                            OnUpdateEvent(LoadType.DATABASE, DataSet, (long)(request.downloadProgress * 100), 100);
                        }
                        yield return null;
                    }
                    if (request.isNetworkError || request.isHttpError)
                    {
                        MixDebug.LogError("Database " + DataSet + ext + ": " + request.error);
                        ok = false;
                        // Stops at the first failure, so after a failed .xml the .dat is not
                        // tried.
                        break;
                    }
                    // Written only after success, so a failed file is fetched again on the next
                    // call.
                    File.WriteAllBytes(dataSetPath() + ext, request.downloadHandler.data);
                }
            }
            // The final 100 of 100 is sent even after a failure; the flag passed to onDone tells
            // the two apart.
            if (OnUpdateEvent != null)
            {
                OnUpdateEvent(LoadType.DATABASE, DataSet, 100, 100);
            }
            onDone(ok);
        }

        public virtual void OnEnable()
        {
            mDataSet = Vuforia.DataSet.Load(dataSetPath());
            Vuforia.ObjectTracker.ActivateDataSet(mDataSet);
            raise(EventTag.ACTIVE_DATABASE, new StringParam(DataSet));
        }

        public override void OnDisable()
        {
            Vuforia.ObjectTracker.DeactivateDataSet(mDataSet);
            base.OnDisable();
        }
    }
}
