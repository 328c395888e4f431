// Stands in for ShareSDK's Unity plug-in (cn.sharesdk.unity3d): a share is recorded in Posts and answered through shareHandler.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum ResponseState { Success = 1, Fail = 2 }
    public enum ContentType { Image = 2, Webpage = 4 }
    public enum PlatformType { WeChat = 22, WeChatMoments = 23 }

    public class ShareContent
    {
        public string Title, ImagePath, Url;
        public int ShareType;
        public void SetTitle(string title) { Title = title; }
        public void SetImagePath(string imagePath) { ImagePath = imagePath; }
        public void SetUrl(string url) { Url = url; }
        public void SetShareType(int shareType) { ShareType = shareType; }
    }

    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        public class Post
        {
            public int ReqID;
            public PlatformType Platform;
            public ShareContent Content;
            public ResponseState State;
        }

        // Every share made, for the host and tests to read.
        public static readonly List<Post> Posts = new List<Post>();
        static int lastReqID;

        public EventHandler shareHandler;

        // The share succeeds when the image it names exists.
        public int ShareContent(PlatformType platform, ShareContent content)
        {
            Post p = new Post();
            p.ReqID = ++lastReqID;
            p.Platform = platform;
            p.Content = content;
            p.State = !string.IsNullOrEmpty(content.ImagePath) && File.Exists(content.ImagePath) ? ResponseState.Success : ResponseState.Fail;
            Posts.Add(p);
            Hashtable data = new Hashtable();
            if (shareHandler != null) shareHandler(p.ReqID, p.State, platform, data);
            return p.ReqID;
        }
    }
}
