using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A struct holding information when the message sent from webview is received.
/// </summary>
public struct UniWebViewMessage {
	
	/// <summary>
	/// The raw string value of received message. This value will include all information provided in URL.
	/// </summary>
	public string rawMessage { get; private set; }
	
	/// <summary>
	/// The scheme passed as part of the message.
	/// </summary>
	public string scheme { get; private set; }
	
	/// <summary>
	/// The message's path.
	/// </summary>
	public string path { get; private set; }
	
	/// <summary>
	/// The arguments passed as part of the message.
	/// </summary>
	public Dictionary<string,string> args { get; private set; }
	
	/// <summary>
	/// Initializes a new instance of the <see cref="UniWebViewMessage"/> struct with raw message string.
	/// The temper and parameter of message will be parsed at this time.
	/// </summary>
	/// <param name="rawMessage">A <b>string</b> value for the message url triggered by webview. For example, a HTML would send "uniwebview://image/show?id=1" as message during the loading. Then this value should be the whole string.</param>
	public UniWebViewMessage (string rawMessage) {
		this.rawMessage = rawMessage;
		// Any segments after the first "://" are joined back together without that separator.
		string[] schemeSlipt = rawMessage.Split(new string[] {"://"}, System.StringSplitOptions.None);
		// Without "://", only rawMessage is set, and scheme, path and args remain null.
		if (schemeSlipt.Length >= 2) {
			scheme = schemeSlipt[0];
			
			string pathWithQuery = string.Empty;
			for(int i=1; i<schemeSlipt.Length; i++) {
				pathWithQuery += schemeSlipt[i];
			}
			
			// Only the text between the first and second '?' is read as the query.
			string[] pathSplitQuery = pathWithQuery.Split(new char[] {'?'});
			
			// Trailing slashes are removed, so "image/show/" becomes "image/show".
			path = pathSplitQuery[0].TrimEnd(new char[] {'/'});
			
			args = new Dictionary<string, string>();
			if (pathSplitQuery.Length > 1) {
				string[] pairs = pathSplitQuery[1].Split(new char[] {'&'});
				foreach (string pair in pairs) {
					// Pairs without '=' are skipped. Only the text between the first and second
					// '=' is kept as the value. A repeated key keeps its last value. Values are
					// URL-unescaped, but keys are not.
					string[] keyAndValue = pair.Split(new char[] {'='});
					if (keyAndValue.Length > 1) {
						args[keyAndValue[0]] = WWW.UnEscapeURL(keyAndValue[1]);
					}
				}
			}
		} else {
			Debug.LogError("Bad url scheme. Can not be parsed to UniWebViewMessage: " + rawMessage);
		}
	}
}
