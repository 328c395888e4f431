/*
 * Declares an empty MonoBehaviour that adds no behavior.
 */
using UnityEngine;
using Awesomium.Unity;
using Awesomium.Core;
public class WebViewClass : MonoBehaviour {
}
