/*
 * Builds a nested debug menu from folder paths separated by '/'. Subclasses register items in
 * OnMenuSetup, and each item is stored under its path in menuValues. Opening a path replaces the
 * container's children with one prefab per item, loaded from Resources. Missing folders are
 * created on demand, with a link in their parent and a title and back entry of their own.
 * DebugValue and its subclasses hold each item's label, description, prefab path and callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public class DebugMenu : MonoBehaviour {

	public static Sprite DEFAULT_SPRITE;
	public static Sprite TRANSPARENT_COLOR_SPRITE;

	[SerializeField] Transform container = null;

	string currentPath;

	/// <summary>
	/// Maps each folder path to its items in display order; the empty string is the root.
	/// </summary>
	Dictionary<string, List<DebugValue>> menuValues;

	private void Awake()
	{
		if(DEFAULT_SPRITE == null)
		{
			DEFAULT_SPRITE = Resources.Load<Sprite>("DebugMenu/Textures/default");
		}

		if (TRANSPARENT_COLOR_SPRITE == null)
		{
			TRANSPARENT_COLOR_SPRITE = Resources.Load<Sprite>("DebugMenu/Textures/transparent_image");
		}
	}

	private void Start()
	{
		// The root entry must exist before OnMenuSetup, because AddMenuItem never creates the
		// empty folder.
		menuValues = new Dictionary<string, List<DebugValue>>();
		menuValues.Add(string.Empty, new List<DebugValue>());

		OnMenuSetup();

		OpenMenu(string.Empty);
	}

	protected virtual void OnMenuSetup()
	{ }

	public void ToggleMenu()
	{
		this.gameObject.SetActive(!this.gameObject.activeSelf);
	}

	protected void ClearMenu()
	{
		for(int i = 0; i < container.childCount; i++)
		{
			// Destroy is deferred to the end of the frame, so the child count stays stable while
			// the loop removes each child.
			Destroy(container.GetChild(i).gameObject);
		}
	}

	protected void OpenMenu(string path)
	{
		// An unknown path logs an error and leaves the container empty, with currentPath
		// unchanged.
		ClearMenu();

		if (menuValues.ContainsKey(path))
		{
			CreateMenu(menuValues[path], container);
			currentPath = path;
		}
		else
		{
			Debug.LogError("Didn't created: " + path);
		}
	}

	protected void CloseMenu()
	{
		ClearMenu();
		// From "Blocks/Gradient" this opens "Blocks"; from "Blocks" it opens the root.
		OpenMenu(GetParentPath(currentPath));
	}

	protected void CreateMenu(List<DebugValue> values, Transform container)
	{
		foreach(DebugValue value in values)
		{
			// Loaded by the value's prefab path; for example, a DebugValue<bool> looks up
			// "DebugMenu/Values/DebugValue_boolean".
			DebugValuePrefab displayPrefab = Resources.Load<DebugValuePrefab>(value.PrefabPath);

			if (displayPrefab)
			{
				DebugValuePrefab newDebugValue = Instantiate<DebugValuePrefab>(displayPrefab);
				newDebugValue.SetDebugValue(value);
				newDebugValue.transform.SetParent(container, false);
			}
			else
			{
				Debug.LogError("Cannot find prefab: " + value.PrefabPath);
			}
		}
	}

	private string GetParentPath(string path)
	{
		// Returns everything before the last '/', or the root path when there is none: "A/B/C"
		// gives "A/B" and "A" gives the root.
		string parent = string.Empty;

		if (path.Contains("/"))
		{
			parent = path.Substring(0, path.LastIndexOf('/'));
		}

		return parent;
	}

	private string GetPathName(string path)
	{
		// "A/B/C" gives "C"; a path without '/' is returned whole.
		string pathName = path;

		if(path.Contains("/"))
		{
			pathName = path.Substring(path.LastIndexOf('/') + 1);
		}

		return pathName;
	}

	private void CreateSubMenu(string path)
	{
		// Callers must pass a path that is not yet in menuValues, because Dictionary.Add throws on
		// a duplicate key. Missing ancestors are created first by recursion, so "A/B" with no "A"
		// puts a link to "A" in the root and a link to "B" in "A". The recursion ends at the root,
		// which Start always adds.
		string parent = GetParentPath(path);
		string pathName = GetPathName(path);

		if (!menuValues.ContainsKey(parent))
		{
			CreateSubMenu(parent);
		}

		// The lambda captures this path, so each link opens the folder it was made for.
		menuValues[parent].Add(new DebugValueAction(pathName, string.Empty, () => {
			OpenMenu(path);
		}));

		// Each new folder starts with a title and a back entry, and items registered later follow
		// these two.
		menuValues.Add(path, new List<DebugValue>() {
			new DebugValueLabel(pathName, string.Empty),
			new DebugValueAction("< Back", string.Empty, CloseMenu)
		});
	}

	private void AddMenuItem(string folder, DebugValue value)
	{
		// An unknown non-empty folder is created together with its parents, while items for the
		// empty folder go straight into the root.
		if(folder != string.Empty && !menuValues.ContainsKey(folder))
		{
			CreateSubMenu(folder);
		}

		menuValues[folder].Add(value);
	}

	protected void CreateLabel(string folder, string name, string desc)
	{
		AddMenuItem(folder, new DebugValueLabel(name, desc));
	}

	protected void CreateAction(string folder, string name, string desc, System.Action action)
	{
		AddMenuItem(folder, new DebugValueAction(name, desc, action));
	}

	protected void CreateNumeric(string folder, string name, string desc, System.Func<float> get, System.Action<float> set, bool whole, float min, float max)
	{
		AddMenuItem(folder, new DebugValueNumeric(name, desc, get, set, whole, min, max));
	}

	private void CreateItem<T>(string folder, string name, string desc, System.Func<T> get, System.Action<T> set)
	{
		// T selects the prefab name through DebugValue<T>; the protected wrappers below fix T to
		// Sprite, Color or bool.
		AddMenuItem(folder, new DebugValue<T>(name, desc, get, set));
	}

	protected void CreateSprite(string folder, string name, string desc, System.Func<Sprite> get, System.Action<Sprite> set)
	{
		CreateItem(folder, name, desc, get, set);
	}

	protected void CreateColor(string folder, string name, string desc, System.Func<Color> get, System.Action<Color> set)
	{
		CreateItem(folder, name, desc, get, set);
	}

	protected void CreateBool(string folder, string name, string desc, System.Func<bool> get, System.Action<bool> set)
	{
		CreateItem(folder, name, desc, get, set);
	}
}

public class DebugValue {
	public string Label;
	public string Description;
	public string PrefabPath;

	public DebugValue(string label, string desc, string prefabPath)
	{
		this.Label = label;
		this.Description = desc;
		SetPrefabPath(prefabPath);
	}

	protected void SetPrefabPath(string name)
	{
		// Every name gets the same prefix: "slider" becomes "DebugMenu/Values/DebugValue_slider".
		this.PrefabPath = "DebugMenu/Values/DebugValue_" + name;
	}
}

public class DebugValueLabel : DebugValue {
	public DebugValueLabel(string label, string desc) : base(label, desc, "label")
	{
	}
}

public class DebugValueAction : DebugValue {
	System.Action callback;

	public DebugValueAction(string label, string desc, System.Action action) : base(label, desc, "action")
	{
		this.callback = action;
	}

	public void InvokeAction()
	{
		// A null callback is skipped.
		callback?.Invoke();
	}
}

public class DebugValue<T> : DebugValue {
	System.Func<T> getter;
	System.Action<T> setter;
	/// <summary>
	/// The prefab name is the lower-cased type name, so Color gives "color" and Sprite gives
	/// "sprite".
	/// </summary>
	public DebugValue(string label, string desc, System.Func<T> get, System.Action<T> set) : base(label, desc, typeof(T).Name.ToLower())
	{
		this.getter = get;
		this.setter = set;
	}

	public T GetValue()
	{
		return getter.Invoke();
	}

	public void SetValue(T value)
	{
		setter.Invoke(value);
	}
}

public class DebugValueNumeric : DebugValue<float> {
	public bool Whole;
	public float Min;
	public float Max;

	public DebugValueNumeric(string label, string desc, System.Func<float> get, System.Action<float> set, bool whole, float min, float max): base(label, desc, get, set)
	{
		this.Whole = whole;
		this.Min = min;
		this.Max = max;
		// Replaces the type-based name, which would be "single" for float, so numeric values use
		// the slider prefab.
		SetPrefabPath("slider");
	}
}
