// Stand-in for Awesomium's Unity integration (Awesomium.Unity): the web view component and its script base.
using System;
using System.Collections.Generic;
using System.IO;
using Awesomium.Core;
using UnityEngine;

namespace Awesomium.Unity
{
    public enum GUIAnchor { TopLeft, TopCenter, UpperCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight, BottonLeft, BottonCenter, BottomCenter, BottomRight }

    public class WebUIComponent : MonoBehaviour
    {
        public int Width = 512;
        public int Height = 512;
        public GUIAnchor Anchor;
        Uri source;
        int loadFrame = -1;
        bool ready, disposed;
        readonly Dictionary<string, JSObject> globals = new Dictionary<string, JSObject>();

        public WebSession WebSession { get; set; }
        public event UrlEventHandler DocumentReady;
        public event LoadingFrameFailedEventHandler LoadingFrameFailed;

        public Uri Source
        {
            get { return source; }
            set { source = value; ready = false; loadFrame = value == null ? -1 : Time.frameCount; }
        }
        public bool IsDocumentReady { get { return ready; } }

        void Update()
        {
            if (loadFrame < 0 || Time.frameCount <= loadFrame || disposed) return;
            loadFrame = -1;
            Uri u = source;
            string path = u.IsFile ? u.LocalPath.Split('?')[0] : null;
            if (path != null && File.Exists(path))
            {
                ready = true;
                if (DocumentReady != null) DocumentReady(this, new UrlEventArgs());
            }
            else if (LoadingFrameFailed != null)
                LoadingFrameFailed(this, new LoadingFrameFailedEventArgs());
        }

        public JSObject CreateGlobalJavascriptObject(string name)
        {
            JSObject o;
            if (!globals.TryGetValue(name, out o)) globals[name] = o = new JSObject();
            return o;
        }

        // Host: calls a bound method as the page's script would (e.g. "Unity", "LoadScene", "Close"); false when nothing is bound.
        public bool InvokeJavascript(string objectName, string method, params object[] args)
        {
            JSObject o;
            JavascriptMethodEventHandler h;
            if (disposed || !ready || !globals.TryGetValue(objectName, out o) || !o.methods.TryGetValue(method, out h)) return false;
            h(this, new JavascriptMethodEventArgs(method, args ?? new object[0]));
            return true;
        }

        public void Dispose()
        {
            disposed = true;
            ready = false;
            globals.Clear();
            DocumentReady = null;
            LoadingFrameFailed = null;
        }
    }

    public class WebUIScript : MonoBehaviour
    {
        WebUIComponent component;
        protected WebUIComponent webUI
        {
            get
            {
                if (!component) component = GetComponent<WebUIComponent>();
                return component;
            }
        }
        protected virtual void Awake() { component = GetComponent<WebUIComponent>(); }
        protected virtual void Start() { }
        protected virtual void Update() { }
        protected virtual void OnDestroy() { }
    }
}
