using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the placeholders of scenes (NAME.scene) and prefabs (PATH.prefab, a Resources path
/// below the data folder; PATH.txt: a TextAsset) from the compact data of example/scenes:
///   Name : Comp Comp      an object (indented below its parent) with components; "-Name": inactive
///   @Comp field=value     below an object: sets its component's field or property. Values: "text",
///                         numbers, true/false, enum names, 1,2,3 (Vector, Color), Root/a/b (that object,
///                         or its component of the field's type; "." itself), lists as a,b,c (a;b;c when items hold commas);
///                         onClick/onValueChanged/onEndEdit=Type.Method or Type.Method(ARG): the Inspector's entry
///                         (on the nearest parent holding Type, else the file's first)
///                         (GameObject.SetActive(Root/a) shows that object); Material: "Shader/Name[:PATH]";
///                         PATH.png/.jpg below the data folder: a texture resource.
///   # comment
/// </summary>
public static class Scenes
{
	class Node
	{
		public string Name;
		public bool Active = true;
		public List<string> Components = new List<string>();
		public List<string[]> Sets = new List<string[]>();
		public List<Node> Children = new List<Node>();
	}

	static Dictionary<string, Type> types;

	public static void RegisterAll(string dataFolder)
	{
		string root = Path.GetFullPath(dataFolder).TrimEnd('/', '\\') + "/";
		foreach (string file in Directory.GetFiles(root, "*.*", SearchOption.AllDirectories))
		{
			string rel = file.Substring(root.Length).Replace('\\', '/');
			string ext = Path.GetExtension(rel);
			rel = rel.Substring(0, rel.Length - ext.Length);
			List<Node> nodes = ext == ".scene" || ext == ".prefab" ? Parse(File.ReadAllLines(file)) : null;
			if (ext == ".scene")
				StandIn.RegisterScene(rel, delegate { Build(nodes, false); });
			else if (ext == ".prefab")
				StandIn.RegisterResource(rel, Build(nodes, true)[0]);
			else if (ext == ".txt")
				StandIn.RegisterResource(rel, new TextAsset(File.ReadAllText(file)));
			else if (ext == ".png" || ext == ".jpg")
			{
				Texture2D tex = new Texture2D(2, 2);
				tex.LoadImage(File.ReadAllBytes(file));
				tex.name = Path.GetFileName(rel);
				StandIn.RegisterResource(rel, tex);
			}
		}
	}

	public static Type FindType(string name)
	{
		if (types == null)
		{
			types = new Dictionary<string, Type>();
			foreach (Assembly a in new Assembly[] { typeof(LoginController).Assembly, typeof(Scenes).Assembly, typeof(GameObject).Assembly, typeof(Awesomium.Unity.WebUIComponent).Assembly, typeof(cn.sharesdk.unity3d.ShareSDK).Assembly })
				foreach (Type t in a.GetTypes())
					if (typeof(Component).IsAssignableFrom(t) && !types.ContainsKey(t.Name))
						types[t.Name] = t;
		}
		Type found;
		if (!types.TryGetValue(name, out found))
			throw new Exception("unknown component type " + name);
		return found;
	}

	static List<Node> Parse(string[] lines)
	{
		List<Node> roots = new List<Node>();
		List<KeyValuePair<int, Node>> stack = new List<KeyValuePair<int, Node>>();
		foreach (string line in lines)
		{
			string text = line.Trim();
			if (text.Length == 0 || text[0] == '#')
				continue;
			int indent = line.Length - line.TrimStart().Length;
			while (stack.Count > 0 && stack[stack.Count - 1].Key >= indent)
				stack.RemoveAt(stack.Count - 1);
			Node parent = stack.Count > 0 ? stack[stack.Count - 1].Value : null;
			if (text[0] == '@')
			{
				List<string> words = Split(text.Substring(1));
				parent.Components.Add(words[0]);
				for (int i = 1; i < words.Count; i++)
				{
					int eq = words[i].IndexOf('=');
					parent.Sets.Add(new string[] { words[0], words[i].Substring(0, eq), words[i].Substring(eq + 1) });
				}
				continue;
			}
			Node node = new Node();
			int colon = text.IndexOf(" :");
			node.Name = (colon < 0 ? text : text.Substring(0, colon)).Trim();
			if (colon >= 0)
				node.Components.AddRange(Split(text.Substring(colon + 2)));
			if (node.Name.StartsWith("-"))
			{
				node.Active = false;
				node.Name = node.Name.Substring(1);
			}
			if (parent == null)
				roots.Add(node);
			else
				parent.Children.Add(node);
			stack.Add(new KeyValuePair<int, Node>(indent, node));
		}
		return roots;
	}

	// Words split on spaces; "..." keeps spaces (\" and \n inside), and its quotes are dropped.
	static List<string> Split(string text)
	{
		List<string> words = new List<string>();
		StringBuilder word = new StringBuilder();
		bool quoted = false, any = false;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (quoted && c == '\\' && i + 1 < text.Length)
			{
				char n = text[++i];
				word.Append(n == 'n' ? '\n' : n);
			}
			else if (c == '"')
			{
				quoted = !quoted;
				any = true;
			}
			else if (c == ' ' && !quoted)
			{
				if (word.Length > 0 || any)
					words.Add(word.ToString());
				word.Length = 0;
				any = false;
			}
			else
				word.Append(c);
		}
		if (word.Length > 0 || any)
			words.Add(word.ToString());
		return words;
	}

	static GameObject[] Build(List<Node> nodes, bool asset)
	{
		List<KeyValuePair<GameObject, Node>> made = new List<KeyValuePair<GameObject, Node>>();
		GameObject[] roots = new GameObject[nodes.Count];
		for (int i = 0; i < nodes.Count; i++)
			roots[i] = Make(nodes[i], null, asset, made);
		foreach (KeyValuePair<GameObject, Node> m in made)
			foreach (string[] set in m.Value.Sets)
				Set(m.Key, FindType(set[0]), set[1], set[2], roots);
		foreach (KeyValuePair<GameObject, Node> m in made)
			if (!m.Value.Active)
				m.Key.SetActive(false);
		return roots;
	}

	static GameObject Make(Node node, Transform parent, bool asset, List<KeyValuePair<GameObject, Node>> made)
	{
		GameObject go = parent == null && asset ? StandIn.NewAsset(node.Name) : new GameObject(node.Name);
		if (parent != null)
			go.transform.SetParent(parent, false);
		foreach (string name in node.Components)
		{
			Type t = FindType(name);
			if (go.GetComponent(t) == null)
				go.AddComponent(t);
		}
		made.Add(new KeyValuePair<GameObject, Node>(go, node));
		foreach (Node child in node.Children)
			Make(child, go.transform, asset, made);
		return go;
	}

	static void Set(GameObject go, Type type, string member, string value, GameObject[] roots)
	{
		Component c = go.GetComponent(type);
		if (member == "onClick" || member == "onValueChanged" || member == "onEndEdit")
		{
			InspectorCall call = go.AddComponent<InspectorCall>();
			call.Event = member;
			int dot = value.IndexOf('.'), paren = value.IndexOf('(');
			call.TypeName = value.Substring(0, dot);
			call.Method = paren < 0 ? value.Substring(dot + 1) : value.Substring(dot + 1, paren - dot - 1);
			// The nearest parent holding the type, else the file's first.
			for (Transform t = go.transform; t != null && call.Target == null && call.TypeName != "GameObject"; t = t.parent)
				call.Target = t.GetComponent(FindType(call.TypeName));
			foreach (GameObject r in roots)
				if (call.Target == null && call.TypeName != "GameObject")
					call.Target = Find(r.transform, FindType(call.TypeName));
			if (paren >= 0)
			{
				string arg = value.Substring(paren + 1, value.Length - paren - 2);
				GameObject target = Resolve(go, arg, roots);
				if (target != null)
					call.Arg = target;
				else
					call.Literal = arg;
			}
			return;
		}
		for (Type t = type; t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(member, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			if (f != null)
			{
				f.SetValue(c, Convert(value, f.FieldType, go, roots));
				return;
			}
			PropertyInfo p = t.GetProperty(member, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			if (p != null)
			{
				p.SetValue(c, Convert(value, p.PropertyType, go, roots), null);
				return;
			}
		}
		throw new Exception(type.Name + " has no member " + member);
	}

	static Component Find(Transform t, Type type)
	{
		Component c = t.GetComponent(type);
		for (int i = 0; c == null && i < t.childCount; i++)
			c = Find(t.GetChild(i), type);
		return c;
	}

	// "." is the object itself; "Root/a/b" an object below one of the file's roots.
	static GameObject Resolve(GameObject self, string path, GameObject[] roots)
	{
		if (path == ".")
			return self;
		int slash = path.IndexOf('/');
		string first = slash < 0 ? path : path.Substring(0, slash);
		foreach (GameObject r in roots)
			if (r.name == first)
			{
				Transform t = slash < 0 ? r.transform : r.transform.Find(path.Substring(slash + 1));
				if (t != null)
					return t.gameObject;
			}
		return null;
	}

	static object Convert(string value, Type t, GameObject self, GameObject[] roots)
	{
		if (t == typeof(string))
			return value;
		if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
		{
			Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
			string[] parts = value.Length == 0 ? new string[0] : value.Split(value.Contains(";") ? ';' : ',');
			IList list = t.IsArray ? (IList)Array.CreateInstance(e, parts.Length) : (IList)Activator.CreateInstance(t);
			for (int i = 0; i < parts.Length; i++)
			{
				object v = Convert(parts[i].Trim(), e, self, roots);
				if (t.IsArray)
					list[i] = v;
				else
					list.Add(v);
			}
			return list;
		}
		if (typeof(UnityEngine.Object).IsAssignableFrom(t))
		{
			if (value == "null")
				return null;
			GameObject go = Resolve(self, value, roots);
			// Not an object: a material "Shader/Name[:texture resource]", or a resource (PATH.png).
			if (go == null && t == typeof(Material))
			{
				string[] mt = value.Split(':');
				Material mat = new Material(Shader.Find(mt[0]));
				mat.name = mt[0];
				if (mt.Length > 1)
					mat.mainTexture = Resources.Load(mt[1]) as Texture;
				return mat;
			}
			if (go == null && t.IsInstanceOfType(Resources.Load(value)))
				return Resources.Load(value);
			if (go == null)
				throw new Exception("no object " + value);
			return ForParameter(go, t);
		}
		if (t.IsEnum)
			return Enum.Parse(t, value);
		if (t == typeof(bool))
			return value == "true" || value == "on";
		if (t.IsPrimitive)
			return System.Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
		// Vector2, Vector3, Color...: comma separated numbers to the constructor.
		string[] nums = value.Split(',');
		object[] args = new object[nums.Length];
		Type[] sig = new Type[nums.Length];
		for (int i = 0; i < nums.Length; i++)
		{
			args[i] = float.Parse(nums[i], CultureInfo.InvariantCulture);
			sig[i] = typeof(float);
		}
		return t.GetConstructor(sig).Invoke(args);
	}

	/// <summary>The object as a value of type t: itself, or its component of that type.</summary>
	public static object ForParameter(GameObject go, Type t)
	{
		if (t.IsAssignableFrom(typeof(GameObject)))
			return go;
		if (typeof(Component).IsAssignableFrom(t))
			return go.GetComponent(t);
		return go.name;
	}
}

/// <summary>
/// A persistent OnClick / OnValueChanged entry of the Inspector: Target's Method, with Arg (an
/// object: itself or its component of the parameter's type) or Literal as its argument.
/// </summary>
public class InspectorCall : MonoBehaviour
{
	public string Event;
	public string TypeName;
	public string Method;
	public Component Target;
	public GameObject Arg;
	public string Literal;

	void Awake()
	{
		if (Event == "onClick")
			GetComponent<Button>().onClick.AddListener(Fire);
		else if (GetComponent<Toggle>() != null)
			GetComponent<Toggle>().onValueChanged.AddListener(delegate(bool on) { Fire(); });
		else if (Event == "onEndEdit")
			GetComponent<InputField>().onEndEdit.AddListener(delegate(string s) { Fire(); });
		else if (GetComponent<InputField>() != null)
			GetComponent<InputField>().onValueChanged.AddListener(delegate(string s) { Fire(); });
		else
			GetComponent<Scrollbar>().onValueChanged.AddListener(delegate(float v) { Fire(); });
	}

	void Fire()
	{
		// GameObject.SetActive(PATH): the Inspector's entry that shows that object.
		if (TypeName == "GameObject")
		{
			Arg.SetActive(true);
			return;
		}
		Component target = Target != null ? Target : Player.FindComponent(Scenes.FindType(TypeName));
		if (target == null)
			Debug.LogError("InspectorCall: no " + TypeName + " for " + name);
		else
			Player.Call(target, Method, Arg != null ? (object)Arg : Literal);
	}
}
