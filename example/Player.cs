using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The typed commands of the example (README), one line each; tests drive scenes through it too.
/// </summary>
public static class Player
{
	/// <summary>Game seconds run after each action, so tweens and quick replies settle as for a person.</summary>
	public static float Settle = 0.3f;

	/// <summary>Set by quit or when the app quits.</summary>
	public static bool Done;

	/// <summary>Registers every placeholder in dataFolder and opens the Login scene.</summary>
	public static void Start(string dataFolder)
	{
		Done = false;
		Scenes.RegisterAll(dataFolder);
		SceneManager.LoadScene("Login");
		StandIn.RunFrame();
	}

	/// <summary>Runs one command; returns what it prints (lines ending in a newline), or "".</summary>
	public static string Run(string line)
	{
		StringBuilder output = new StringBuilder();
		string[] words = line.Trim().Split(new char[] { ' ' }, 3);
		string command = words[0];
		try
		{
			switch (command)
			{
			case "":
				return "";
			case "type":
				Need(words, 2);
				InputField field = Get<InputField>(words[1]);
				field.text = words.Length > 2 ? words[2] : string.Empty;
				// Leaving the field ends the edit.
				field.onEndEdit.Invoke(field.text);
				break;
			case "toggle":
				Need(words, 3);
				Toggle toggle = Get<Toggle>(words[1]);
				if (!toggle.interactable)
					return words[1] + " is not interactable\n";
				toggle.isOn = words[2] == "on";
				break;
			case "scrollbar":
				Need(words, 3);
				Scrollbar bar = Get<Scrollbar>(words[1]);
				if (!bar.interactable)
					return words[1] + " is not interactable\n";
				bar.value = Number(words[2]);
				break;
			case "click":
				Need(words, 2);
				if (!Click(Find(words[1])))
					return words[1] + " is not interactable\n";
				break;
			case "doubleclick":
				Need(words, 2);
				// Two clicks a frame apart.
				if (!Click(Find(words[1])))
					return words[1] + " is not interactable\n";
				StandIn.RunFrame();
				Click(Find(words[1]));
				break;
			case "drag":
				Need(words, 3);
				string[] by = words[2].Split(' ');
				Drag(Find(words[1]), new Vector2(Number(by[0]), Number(by[1])));
				break;
			case "wheel":
				Need(words, 2);
				// The scroll axis for one frame.
				Input.SetAxis("Mouse ScrollWheel", Number(words[1]));
				StandIn.RunFrame();
				Input.SetAxis("Mouse ScrollWheel", 0);
				break;
			case "hold":
				Need(words, 3);
				Hold(Find(words[1]), Number(words[2]));
				break;
			case "call":
				Need(words, 2);
				int dot = words[1].LastIndexOf('.');
				if (dot < 0)
					throw new Exception("call TYPE.METHOD [ARG]");
				Type type = Scenes.FindType(words[1].Substring(0, dot));
				Component target = FindComponent(type);
				if (target == null)
					throw new Exception("no " + type.Name + " in the scene");
				object arg = null;
				if (words.Length > 2)
				{
					GameObject go = FindOrNull(words[2]);
					arg = go != null ? (object)go : words[2];
				}
				Call(target, words[1].Substring(dot + 1), arg);
				break;
			case "wait":
				Need(words, 2);
				StandIn.RunFor(Number(words[1]));
				return Finish(output);
			case "show":
				Show(output);
				return Finish(output);
			case "quit":
				Done = true;
				return "";
			default:
				throw new Exception("unknown command " + command + " (type, toggle, scrollbar, click, doubleclick, drag, wheel, hold, call, wait, show, quit)");
			}
		}
		catch (Exception e)
		{
			output.Append(e.Message).Append('\n');
			return Finish(output);
		}
		StandIn.RunFrame();
		if (Settle > 0)
			StandIn.RunFor(Settle);
		return Finish(output);
	}

	static string Finish(StringBuilder output)
	{
		if (StandIn.QuitRequested)
			Done = true;
		return output.ToString();
	}

	static void Need(string[] words, int count)
	{
		if (words.Length < count)
			throw new Exception("missing arguments: " + words[0]);
	}

	static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	static T Get<T>(string path) where T : Component
	{
		T c = Find(path).GetComponent<T>();
		if (c == null)
			throw new Exception("no " + typeof(T).Name + " at " + path);
		return c;
	}

	public static GameObject Find(string path)
	{
		GameObject go = FindOrNull(path);
		if (go == null)
			throw new Exception("no active object " + path);
		return go;
	}

	/// <summary>The active object whose path from its root ends with path (the last one drawn wins).</summary>
	public static GameObject FindOrNull(string path)
	{
		GameObject found = null;
		foreach (GameObject root in StandIn.Roots())
			Walk(root.transform, "", delegate(Transform t, string full)
			{
				if (full == path || full.EndsWith("/" + path))
					found = t.gameObject;
			});
		return found;
	}

	/// <summary>The scene's component of type t, on an active object if there is one.</summary>
	public static Component FindComponent(Type t)
	{
		Component active = null, any = null;
		foreach (GameObject root in StandIn.Roots())
			Search(root.transform, t, ref active, ref any);
		return active != null ? active : any;
	}

	static void Search(Transform tr, Type t, ref Component active, ref Component any)
	{
		Component c = tr.GetComponent(t);
		if (c != null)
		{
			if (active == null && tr.gameObject.activeInHierarchy)
				active = c;
			if (any == null)
				any = c;
		}
		for (int i = 0; i < tr.childCount; i++)
			Search(tr.GetChild(i), t, ref active, ref any);
	}

	// Visits the active objects below t with their paths from the root.
	static void Walk(Transform t, string prefix, Action<Transform, string> visit)
	{
		if (!t.gameObject.activeSelf)
			return;
		string full = prefix + t.name;
		visit(t, full);
		for (int i = 0; i < t.childCount; i++)
			Walk(t.GetChild(i), full + "/", visit);
	}

	/// <summary>
	/// Calls the public method on target as the Inspector's OnClick does. arg: null (no argument),
	/// a GameObject (passed, or its component of the parameter's type) or a literal.
	/// </summary>
	public static void Call(Component target, string method, object arg)
	{
		int count = arg == null ? 0 : 1;
		MethodInfo m = null;
		foreach (MethodInfo mi in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
			if (mi.Name == method && mi.GetParameters().Length == count)
				m = mi;
		if (m == null)
			throw new Exception(target.GetType().Name + " has no public " + method + " with " + count + " argument(s)");
		object[] args = new object[count];
		if (count == 1)
		{
			Type p = m.GetParameters()[0].ParameterType;
			GameObject go = arg as GameObject;
			if (go != null)
				args[0] = Scenes.ForParameter(go, p);
			else if (typeof(UnityEngine.Object).IsAssignableFrom(p))
				throw new Exception("no active object " + arg);
			else if (p.IsEnum)
				args[0] = Enum.Parse(p, (string)arg);
			else
				args[0] = System.Convert.ChangeType(arg, p, CultureInfo.InvariantCulture);
		}
		try
		{
			m.Invoke(m.IsStatic ? null : target, args);
		}
		catch (TargetInvocationException e)
		{
			Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + "\n" + e.InnerException.StackTrace);
		}
	}

	static PointerEventData Pointer()
	{
		return new PointerEventData(EventSystem.current);
	}

	static List<T> Handlers<T>(GameObject go) where T : class
	{
		List<T> list = new List<T>();
		foreach (Component c in go.GetComponents<Component>())
			if (c is T)
				list.Add(c as T);
		return list;
	}

	// Pointer down, up and click, as a person's click; false when the Button is not interactable.
	static bool Click(GameObject go)
	{
		Button button = go.GetComponent<Button>();
		if (button == null)
			throw new Exception("no Button at " + go.name);
		if (!button.interactable)
			return false;
		PointerEventData e = Pointer();
		foreach (IPointerDownHandler h in Handlers<IPointerDownHandler>(go))
			h.OnPointerDown(e);
		foreach (IPointerUpHandler h in Handlers<IPointerUpHandler>(go))
			h.OnPointerUp(e);
		List<IPointerClickHandler> clicks = Handlers<IPointerClickHandler>(go);
		foreach (IPointerClickHandler h in clicks)
			h.OnPointerClick(e);
		if (!clicks.Contains(button as IPointerClickHandler))
			button.onClick.Invoke();
		return true;
	}

	// As Unity's EventSystem drags: down, begin drag, drag, up, the click (the pointer stays on what it drags), end drag.
	static void Drag(GameObject go, Vector2 delta)
	{
		PointerEventData e = Pointer();
		foreach (IPointerDownHandler h in Handlers<IPointerDownHandler>(go))
			h.OnPointerDown(e);
		foreach (IBeginDragHandler h in Handlers<IBeginDragHandler>(go))
			h.OnBeginDrag(e);
		e.delta = delta;
		e.position += delta;
		foreach (IDragHandler h in Handlers<IDragHandler>(go))
			h.OnDrag(e);
		foreach (IPointerUpHandler h in Handlers<IPointerUpHandler>(go))
			h.OnPointerUp(e);
		foreach (IPointerClickHandler h in Handlers<IPointerClickHandler>(go))
			h.OnPointerClick(e);
		foreach (IEndDragHandler h in Handlers<IEndDragHandler>(go))
			h.OnEndDrag(e);
	}

	static void Hold(GameObject go, float seconds)
	{
		PointerEventData e = Pointer();
		Input.SetMouseButton(0, true);
		foreach (IPointerDownHandler h in Handlers<IPointerDownHandler>(go))
			h.OnPointerDown(e);
		StandIn.RunFor(seconds);
		Input.SetMouseButton(0, false);
		foreach (IPointerUpHandler h in Handlers<IPointerUpHandler>(go))
			h.OnPointerUp(e);
	}

	static void Show(StringBuilder output)
	{
		output.Append("scene: ").Append(StandIn.SceneName).Append('\n');
		UguiMessageBox box = FindComponent(typeof(UguiMessageBox)) as UguiMessageBox;
		if (box != null && box.gameObject.activeInHierarchy)
			output.Append("message: ").Append(box.TitleText.text).Append(" | ").Append(box.Message.text).Append('\n');
		if (UguiWaitingBox.WaitingBox != null)
			output.Append("waiting: ").Append(UguiWaitingBox.WaitingBox.GetComponent<UguiWaitingBox>().Message.text).Append('\n');
		foreach (GameObject root in StandIn.Roots())
			Walk(root.transform, "", delegate(Transform t, string full)
			{
				InputField input = t.GetComponent<InputField>();
				Text text = t.GetComponent<Text>();
				Image image = t.GetComponent<Image>();
				RawImage raw = t.GetComponent<RawImage>();
				if (input != null)
					output.Append(full).Append(": ").Append(input.text).Append('\n');
				else if (text != null && text.text != string.Empty && (t.parent == null || t.parent.GetComponent<InputField>() == null))
					output.Append(full).Append(": ").Append(text.text).Append('\n');
				if (image != null && image.sprite != null)
					output.Append(full).Append(": image ").Append(image.sprite.rect.width).Append('x').Append(image.sprite.rect.height).Append('\n');
				if (raw != null && raw.texture != null)
					output.Append(full).Append(": image ").Append(raw.texture.width).Append('x').Append(raw.texture.height).Append('\n');
				Awesomium.Unity.WebUIComponent web = t.GetComponent<Awesomium.Unity.WebUIComponent>();
				if (web != null && web.IsDocumentReady)
					output.Append(full).Append(": page ").Append(web.Source.OriginalString).Append('\n');
			});
	}
}
