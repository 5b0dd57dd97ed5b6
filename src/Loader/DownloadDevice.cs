/*
 * Prepares image scanning and follows its targets. On each creation it looks for a DownloadGlobal
 * under its parent and downloads the target database through it, forwarding progress to its own
 * OnUpdateEvent. On success it raises the events that activate the database and start aiming.
 * While enabled it listens for target changes from the object tracker. For each change it shows or
 * hides that target's object, and the first time a target is found it loads the object and fetches
 * its list data. mLost records whether the latest target event was a loss.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Loader
{
    /// <summary>
    /// The scan page's loader: it readies the scene's database (DownloadGlobal beside it), then
    /// shows the model of each image target the camera finds; a target is named by its model's id.
    /// </summary>
    public class DownloadDevice : DownloadBase
    {
        protected bool mLost = true;

        protected override UICoreEventTag LoadedEvent
        {
            get { return EventTag.EVENT_MODEL_LOADED; }
        }

        public bool isLost()
        {
            return mLost;
        }

        public override void OnFirstCreate()
        {
            StartCoroutine(prepare());
        }

        public override void OnNonFirstCreate()
        {
            StartCoroutine(prepare());
        }

        protected IEnumerator prepare()
        {
            raise(EventTag.EVENT_LOAD_DB_START, null);
            // Searches the parent's children, inactive ones included, so the database loader is
            // found even while it is switched off.
            DownloadGlobal database = transform.parent != null ? transform.parent.GetComponentInChildren<DownloadGlobal>(true) : null;
            if (database == null)
            {
                MixDebug.LogError("No database in the scene!");
                yield break;
            }
            bool ok = false;
            // OnUpdateEvent is read on every call, so a handler set after prepare has started
            // still gets the progress.
            database.OnUpdateEvent = (type, id, cur, total) =>
            {
                if (OnUpdateEvent != null)
                {
                    OnUpdateEvent(type, id, cur, total);
                }
            };
            yield return database.DownloadDatabase(done => ok = done);
            // True only when every database file is on disk, cached or just downloaded.
            if (ok)
            {
                raise(EventTag.EVENT_ACTIVATE_DB, null);
                raise(EventTag.EVENT_AIM_SCAN, null);
            }
        }

        public virtual void OnEnable()
        {
            Vuforia.ObjectTracker.TargetStateChanged += onTarget;
        }

        public override void OnDisable()
        {
            // Pairs with OnEnable, so the handler is attached only while this loader is enabled.
            Vuforia.ObjectTracker.TargetStateChanged -= onTarget;
            base.OnDisable();
        }

        /// <summary>
        /// A found target shows its model (loaded the first time) and its item; a lost one hides it.
        /// </summary>
        protected void onTarget(string id, bool found)
        {
            // Set on every event, so it reflects only the latest target, found or lost.
            mLost = !found;
            GameObject target = getTarget(id);
            if (!found)
            {
                if (target != null)
                {
                    target.SetActive(false);
                }
                raise(EventTag.EVENT_LOST_TARGET, new StringParam(id));
                return;
            }
            raise(EventTag.EVENT_FOUND_TARGET, new StringParam(id));
            if (target != null)
            {
                target.SetActive(true);
                setTarget(target);
                raise(LoadedEvent, new StringParam(id));
                return;
            }
            // First sighting: the object is loaded and the lists for this image id are requested;
            // an empty list or a failed request raises nothing.
            LoadTarget(id);
            HttpProxy.SendRequest<ListsData>(CoreConfig.HomeUrl + "/app/api/lists?image_id=" + id + CoreConfig.GetOne().ApiCommonParams(), (status, msg, data) =>
            {
                if (status == ResultCode.SUCCESS && data.lists.Count > 0)
                {
                    raise(EventTag.EVENT_MODEL_SHOW, data.lists[0]);
                }
            });
        }
    }
}
