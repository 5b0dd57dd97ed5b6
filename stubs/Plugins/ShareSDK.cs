// Stand-in for the ShareSDK plug-in (cn.sharesdk.unity3d): it records each share request with the
// content it was given and answers shareHandler with Success, as a finished share would.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType { QZone = 6, WeChat = 22, WeChatMoments = 23, WeChatFavorites = 37, QQ = 24 }
    public enum ResponseState { Begin = 0, Success = 1, Fail = 2, Cancel = 3 }

    public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

    public class ShareContent
    {
        /// <summary>The values set on this content, by field name.</summary>
        public readonly Dictionary<string, object> Fields = new Dictionary<string, object>();
        public readonly Dictionary<PlatformType, ShareContent> Customized = new Dictionary<PlatformType, ShareContent>();
        public void SetText(string v) { Fields["text"] = v; }
        public void SetTitle(string v) { Fields["title"] = v; }
        public void SetTitleUrl(string v) { Fields["titleUrl"] = v; }
        public void SetImagePath(string v) { Fields["imagePath"] = v; }
        public void SetImageUrl(string v) { Fields["imageUrl"] = v; }
        public void SetThumbImageUrl(string v) { Fields["thumbImageUrl"] = v; }
        public void SetUrl(string v) { Fields["url"] = v; }
        public void SetComment(string v) { Fields["comment"] = v; }
        public void SetSite(string v) { Fields["site"] = v; }
        public void SetSiteUrl(string v) { Fields["siteUrl"] = v; }
        public void SetAppButtonTitle(string v) { Fields["appButtonTitle"] = v; }
        public void SetObjectID(string v) { Fields["objectID"] = v; }
        public void SetShareType(int v) { Fields["shareType"] = v; }
        public void SetShareContentCustomize(PlatformType platform, ShareContent content) { Customized[platform] = content; }
    }

    public class ShareSDK : MonoBehaviour
    {
        /// <summary>What was shared: how ("ShowPlatformList", ...), to which platform, with which content.</summary>
        public readonly List<(string how, PlatformType? platform, ShareContent content)> Shared = new List<(string, PlatformType?, ShareContent)>();
        public EventHandler shareHandler;
        int m_ReqId;

        void Share(string how, PlatformType? platform, ShareContent content)
        {
            Shared.Add((how, platform, content));
            Debug.Log("ShareSDK " + how + " " + platform);
            // Every share is answered at once with Success and an empty Hashtable, whereas
            // ShareSDK answers later with the real outcome, which may be Fail or Cancel.
            shareHandler?.Invoke(++m_ReqId, ResponseState.Success, platform ?? PlatformType.WeChat, new Hashtable());
        }

        /// <summary>
        /// The platform list, x and y are ignored and no platform is picked, so the handler is told
        /// WeChat.
        /// </summary>
        public void ShowPlatformList(PlatformType[] platforms, ShareContent content, int x, int y) { Share("ShowPlatformList", null, content); }
        public void ShowShareContentEditor(PlatformType platform, ShareContent content) { Share("ShowShareContentEditor", platform, content); }
        public void ShareContent(PlatformType platform, ShareContent content) { Share("ShareContent", platform, content); }
    }
}
