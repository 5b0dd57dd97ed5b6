using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using LitJson;

namespace Loader
{
    /// <summary>
    /// A loader that downloads models (targets) and keeps them under itself; one is selected. A
    /// model "id" is served at CoreConfig.ModelUrl/models/id/: config.json (its meta, scenes and
    /// switchable parts) and model.bundle; both are cached under
    /// persistentDataPath/torvatix/caches/models/id/.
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
        /// <summary>
        /// What leaving clears (the loader being switched off, or ClearCache): 0x0f the selected
        /// target, 0xf0 the others; a negative flag clears nothing.
        /// </summary>
        protected int mClearFlag = 0xff;
        /// <summary>
        /// Model id -> how many of it are shown; 0 for a model that is only downloaded.
        /// </summary>
        protected Dictionary<string, int> mLoaded = new Dictionary<string, int>();
        protected bool mDragging;

        /// <summary>
        /// The event this loader raises on its page when a model is ready.
        /// </summary>
        protected virtual UICoreEventTag LoadedEvent
        {
            get { return UICoreEventTag.AssetLoaded; }
        }

        /// <summary>
        /// Whether two fingers also scale the picked target by the ratio of their distances.
        /// </summary>
        protected virtual bool PinchScales
        {
            get { return false; }
        }

        public virtual void OnFirstCreate() { }

        public virtual void OnNonFirstCreate() { }

        public virtual void OnDisable()
        {
            ClearCache(0xff);
        }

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
        /// Selects a target; one this loader does not hold (handed over from another page's
        /// loader) is taken over under its name.
        /// </summary>
        public void setTarget(GameObject target)
        {
            if (target == null)
            {
                return;
            }
            foreach (var pair in mTargets)
            {
                if (pair.Value == target)
                {
                    mSelect = pair;
                    return;
                }
            }
            DownloadBase owner = target.transform.parent != null ? target.transform.parent.GetComponent<DownloadBase>() : null;
            string id = target.name;
            if (owner != null && owner != this)
            {
                id = owner.release(target);
                mConfigs[id] = owner.getConfigData(id);
                owner.mConfigs.Remove(id);
            }
            target.transform.SetParent(transform, false);
            mTargets[id] = target;
            mSelect = new KeyValuePair<string, GameObject>(id, target);
        }

        /// <summary>
        /// Gives up a target (without destroying it) and returns its id.
        /// </summary>
        protected string release(GameObject target)
        {
            foreach (var pair in mTargets)
            {
                if (pair.Value == target)
                {
                    mTargets.Remove(pair.Key);
                    if (mSelect.Value == target)
                    {
                        mSelect = new KeyValuePair<string, GameObject>();
                    }
                    return pair.Key;
                }
            }
            return target.name;
        }

        public ConfigData getConfigData(string id)
        {
            ConfigData data;
            return id != null && mConfigs.TryGetValue(id, out data) ? data : null;
        }

        public void setClearFlag(int flag)
        {
            mClearFlag = flag;
        }

        /// <summary>
        /// Destroys the targets that both the clear flag and the mask name.
        /// </summary>
        public void ClearCache(int mask)
        {
            if (mClearFlag < 0)
            {
                return;
            }
            int flag = mClearFlag & mask;
            foreach (var pair in new List<KeyValuePair<string, GameObject>>(mTargets))
            {
                bool selected = pair.Value == mSelect.Value;
                if ((selected && (flag & 0x0f) != 0) || (!selected && (flag & 0xf0) != 0))
                {
                    remove(pair.Key);
                }
            }
        }

        protected void remove(string id)
        {
            GameObject target = getTarget(id);
            string model = id.Split('_')[0];
            if (target != null && mLoaded.ContainsKey(model) && mLoaded[model] > 0)
            {
                mLoaded[model]--;
            }
            mTargets.Remove(id);
            mConfigs.Remove(id);
            if (mSelect.Key == id)
            {
                mSelect = new KeyValuePair<string, GameObject>();
            }
            if (target != null)
            {
                Destroy(target);
            }
        }

        /// <summary>
        /// Puts the selected target back at the loader's origin, unturned and unscaled.
        /// </summary>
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

        /// <summary>
        /// Undoes what gestures did to the selected target: its turn and its scale.
        /// </summary>
        public void ResetGesture()
        {
            GameObject target = getSelectTarget();
            if (target != null)
            {
                target.transform.localRotation = Quaternion.identity;
                target.transform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// Gives the selected target the collider that picking it needs.
        /// </summary>
        public void ResetBoxCollider()
        {
            GameObject target = getSelectTarget();
            if (target != null && target.GetComponent<BoxCollider>() == null)
            {
                target.AddComponent<BoxCollider>();
            }
        }

        protected string cacheDir(string id)
        {
            return Application.persistentDataPath + "/torvatix/caches/models/" + id + "/";
        }

        /// <summary>
        /// Whether the model's files are in the cache.
        /// </summary>
        public bool isDownloaded(string id)
        {
            return File.Exists(cacheDir(id) + "model.bundle") && File.Exists(cacheDir(id) + "config.json");
        }

        /// <summary>
        /// Shows the model: selects it when it is loaded, otherwise loads it from the cache or
        /// downloads it, then raises the loaded event on the page.
        /// </summary>
        public void LoadTarget(string id, Action<string> onSuccess = null, Action<string, long, long> onProgress = null, Action<string, int, string> onFail = null)
        {
            StartCoroutine(load(id, true, onSuccess, onProgress, onFail));
        }

        /// <summary>
        /// Only downloads the model into the cache.
        /// </summary>
        public void DownloadTarget(string id, Action<string> onSuccess = null, Action<string, long, long> onProgress = null, Action<string, int, string> onFail = null)
        {
            StartCoroutine(load(id, false, onSuccess, onProgress, onFail));
        }

        protected IEnumerator load(string id, bool show, Action<string> onSuccess, Action<string, long, long> onProgress, Action<string, int, string> onFail)
        {
            if (OnBeforeEvent != null)
            {
                OnBeforeEvent(LoadType.MODEL, id);
            }
            string error = null;
            if (!isDownloaded(id))
            {
                Directory.CreateDirectory(cacheDir(id));
                foreach (string file in new[] { "config.json", "model.bundle" })
                {
                    using (UnityWebRequest request = UnityWebRequest.Get(CoreConfig.ModelUrl + "/models/" + id + "/" + file))
                    {
                        UnityWebRequestAsyncOperation op = request.SendWebRequest();
                        while (!op.isDone)
                        {
                            report(id, request.downloadProgress, onProgress);
                            yield return null;
                        }
                        if (request.isNetworkError || request.isHttpError)
                        {
                            error = request.error;
                            break;
                        }
                        File.WriteAllBytes(cacheDir(id) + file, request.downloadHandler.data);
                    }
                }
                if (error != null)
                {
                    Directory.Delete(cacheDir(id), true);
                }
            }
            if (error == null && !mLoaded.ContainsKey(id))
            {
                mLoaded[id] = 0;
            }
            report(id, 1f, onProgress);
            if (error == null && show && getTarget(id) == null)
            {
                error = instantiate(id);
            }
            if (OnAfterEvent != null)
            {
                OnAfterEvent(LoadType.MODEL, id, error == null ? 0 : -1);
            }
            if (error != null)
            {
                MixDebug.LogError("Load " + id + ": " + error);
                if (onFail != null)
                {
                    onFail(id, -1, error);
                }
                yield break;
            }
            if (show)
            {
                setTarget(getTarget(id));
                raise(LoadedEvent, new StringParam(id));
            }
            if (onSuccess != null)
            {
                onSuccess(id);
            }
        }

        protected void report(string id, float progress, Action<string, long, long> onProgress)
        {
            long cur = (long)(progress * 100);
            if (OnUpdateEvent != null)
            {
                OnUpdateEvent(LoadType.MODEL, id, cur, 100);
            }
            if (onProgress != null)
            {
                onProgress(id, cur, 100);
            }
        }

        /// <summary>
        /// Makes the cached model under this loader and reads its configuration; an error text or null.
        /// </summary>
        protected string instantiate(string id)
        {
            AssetBundle bundle = AssetBundle.LoadFromMemory(File.ReadAllBytes(cacheDir(id) + "model.bundle"));
            if (bundle == null)
            {
                return "not a model bundle";
            }
            UnityEngine.Object[] assets = bundle.LoadAllAssets();
            GameObject target = assets.Length > 0 ? Instantiate(assets[0], transform) as GameObject : null;
            bundle.Unload(false);
            if (target == null)
            {
                return "empty model bundle";
            }
            target.name = id;
            mTargets[id] = target;
            mLoaded[id] = mLoaded.ContainsKey(id) ? mLoaded[id] + 1 : 1;
            mConfigs[id] = readConfig(File.ReadAllText(cacheDir(id) + "config.json"));
            showScene(id, getCurSceneIdx(id));
            return null;
        }

        /// <summary>
        /// config.json: {"meta": page, "scenes": [names], "materials": {"parts": [{"name", "title",
        /// "type", "mats": [{"name", "img"}]}]}}; an img path is on the model server.
        /// </summary>
        protected ConfigData readConfig(string json)
        {
            JsonData data = JsonMapper.ToObject(json);
            ConfigData config = new ConfigData();
            if (data.ContainsKey("meta"))
            {
                config.resourse.meta = (string)data["meta"];
            }
            if (data.ContainsKey("scenes"))
            {
                for (int i = 0; i < data["scenes"].Count; i++)
                {
                    config.scenes.Add((string)data["scenes"][i]);
                }
            }
            if (data.ContainsKey("materials"))
            {
                JsonData parts = data["materials"]["parts"];
                for (int i = 0; i < parts.Count; i++)
                {
                    MaterialData.PartData part = new MaterialData.PartData();
                    part.name = (string)parts[i]["name"];
                    part.title = (string)parts[i]["title"];
                    part.type = (int)parts[i]["type"];
                    for (int j = 0; j < parts[i]["mats"].Count; j++)
                    {
                        MaterialData.Mat mat = new MaterialData.Mat();
                        mat.name = (string)parts[i]["mats"][j]["name"];
                        string img = (string)parts[i]["mats"][j]["img"];
                        mat.img = img.StartsWith("/") ? CoreConfig.ModelUrl + img : img;
                        part.mats.Add(mat);
                    }
                    config.resourse.materials.parts.Add(part);
                }
            }
            return config;
        }

        /// <summary>
        /// Touches on the targets: a tap picks one (or lets go of it), one finger drags the picked
        /// one over the ground, two fingers turn it (and scale it where PinchScales); the page hears
        /// of each move and turn.
        /// </summary>
        public virtual void Update()
        {
            if (m_Page == null || m_Camera == null || Input.touchCount == 0)
            {
                return;
            }
            GameObject selected = getSelectTarget();
            Touch touch = Input.GetTouch(0);
            if (Input.touchCount == 1 && touch.phase == TouchPhase.Began)
            {
                GameObject hit = pick(touch.position);
                mDragging = false;
                if (hit == null)
                {
                    if (selected != null)
                    {
                        m_Page.OnUnSelectObject(selected.transform, null, ClickType.CLICK);
                    }
                    return;
                }
                setTarget(hit);
                if (selected != null && selected != hit)
                {
                    m_Page.OnUnSelectObject(selected.transform, hit.transform, ClickType.CLICK);
                }
                mDragging = m_Page.OnBeginObject(hit.transform, hit.transform.position, AttachType.GROUND);
                m_Page.OnSelectObject(hit.transform, ClickType.CLICK);
            }
            else if (Input.touchCount == 1 && touch.phase == TouchPhase.Moved && mDragging && selected != null)
            {
                Plane ground = new Plane(Vector3.up, selected.transform.position);
                Ray ray = m_Camera.ScreenPointToRay(touch.position);
                float enter;
                if (ground.Raycast(ray, out enter))
                {
                    selected.transform.position = ray.GetPoint(enter);
                    m_Page.OnMoveObject(selected.transform, AttachType.GROUND);
                }
            }
            else if (Input.touchCount == 2 && selected != null)
            {
                Touch other = Input.GetTouch(1);
                Vector2 now = other.position - touch.position;
                Vector2 before = (other.position - other.deltaPosition) - (touch.position - touch.deltaPosition);
                float angle = Vector2.Angle(before, now) * Mathf.Sign(before.x * now.y - before.y * now.x);
                if (angle != 0)
                {
                    selected.transform.Rotate(Vector3.up, -angle, Space.World);
                    m_Page.OnRotateObject(selected.transform, AttachType.GROUND);
                }
                if (PinchScales && before.magnitude > 0 && now.magnitude != before.magnitude)
                {
                    selected.transform.localScale *= now.magnitude / before.magnitude;
                }
            }
        }

        /// <summary>
        /// The target under a screen point, or null.
        /// </summary>
        protected GameObject pick(Vector2 point)
        {
            RaycastHit hit;
            if (!Physics.Raycast(m_Camera.ScreenPointToRay(point), out hit))
            {
                return null;
            }
            for (Transform t = hit.transform; t != null; t = t.parent)
            {
                if (t.parent == transform && mTargets.ContainsValue(t.gameObject))
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        public int getAllSceneCnt(string id)
        {
            return getAllSceneNames(id).Count;
        }

        public List<string> getAllSceneNames(string id)
        {
            ConfigData config = getConfigData(id);
            return config == null ? new List<string>() : config.scenes;
        }

        /// <summary>
        /// The scene shown: the target's active child among its scenes.
        /// </summary>
        public int getCurSceneIdx(string id)
        {
            GameObject target = getTarget(id);
            List<string> scenes = getAllSceneNames(id);
            for (int i = 0; target != null && i < scenes.Count; i++)
            {
                Transform scene = target.transform.Find(scenes[i]);
                if (scene != null && scene.gameObject.activeSelf)
                {
                    return i;
                }
            }
            return 0;
        }

        public void SwitchScene(string id, string scene)
        {
            int idx = getAllSceneNames(id).IndexOf(scene);
            if (idx >= 0)
            {
                showScene(id, idx);
            }
        }

        /// <summary>
        /// Shows the selected target's next (true) or previous scene.
        /// </summary>
        public void SwitchScene(bool next)
        {
            string id = mSelect.Key;
            int count = getAllSceneCnt(id);
            if (count > 0)
            {
                showScene(id, (getCurSceneIdx(id) + (next ? 1 : count - 1)) % count);
            }
        }

        protected void showScene(string id, int idx)
        {
            GameObject target = getTarget(id);
            List<string> scenes = getAllSceneNames(id);
            for (int i = 0; target != null && i < scenes.Count; i++)
            {
                Transform scene = target.transform.Find(scenes[i]);
                if (scene != null)
                {
                    scene.gameObject.SetActive(i == idx);
                }
            }
        }
    }
}
