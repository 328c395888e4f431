// Stand-in for Awesomium's web view core (Awesomium.Core): settings holders, page and script events.
using System;
using System.Collections.Generic;

namespace Awesomium.Core
{
    public enum LogLevel { Normal }

    public class WebConfig
    {
        public LogLevel LogLevel { get; set; }
        public string PluginsPath { get; set; }
    }

    public class WebPreferences
    {
        public bool SmoothScrolling { get; set; }
        public bool FileAccessFromFileURL { get; set; }
        public bool Databases { get; set; }
        public bool WebGL { get; set; }
    }

    public class WebSession
    {
        internal WebSession() { }
    }

    public static class WebCore
    {
        static WebConfig config;
        public static bool IsInitialized { get { return config != null; } }
        public static void Initialize(WebConfig configuration) { config = configuration ?? new WebConfig(); }
        public static WebSession CreateWebSession(WebPreferences prefs) { return new WebSession(); }
    }

    public class UrlEventArgs : EventArgs
    {
    }
    public delegate void UrlEventHandler(object sender, UrlEventArgs e);

    public class LoadingFrameFailedEventArgs : EventArgs
    {
    }
    public delegate void LoadingFrameFailedEventHandler(object sender, LoadingFrameFailedEventArgs e);

    public class JavascriptMethodEventArgs : EventArgs
    {
        readonly string method;
        readonly object[] args;
        public JavascriptMethodEventArgs(string method, object[] args) { this.method = method; this.args = args; }
        public string MethodName { get { return method; } }
        public object[] Arguments { get { return args; } }
    }
    public delegate void JavascriptMethodEventHandler(object sender, JavascriptMethodEventArgs e);

    public class JSObject
    {
        internal readonly Dictionary<string, JavascriptMethodEventHandler> methods = new Dictionary<string, JavascriptMethodEventHandler>();
        public void Bind(string methodName, bool hasReturnValue, JavascriptMethodEventHandler handler) { methods[methodName] = handler; }
    }
}
