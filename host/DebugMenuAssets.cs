// The host's stand-in for the debug menu's prefabs under Resources/DebugMenu/Values, wired as the editor would.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class DebugMenuAssets
{
	/// <summary>A persistent listener: a setter bound to its component, so copies call their own.</summary>
	static UnityAction<T> Bind<T>(Component target, string property)
	{
		return (UnityAction<T>)Delegate.CreateDelegate(typeof(UnityAction<T>), target, target.GetType().GetProperty(property).SetMethod);
	}

	static T Value<T>(string kind) where T : DebugValuePrefab
	{
		var root = new GameObject("DebugValue_" + kind);
		root.AddComponent<RectTransform>().sizeDelta = new Vector2(1000, 100);
		var label = new GameObject("Label").AddComponent<Text>();
		var desc = new GameObject("Desc").AddComponent<Text>();
		label.transform.SetParent(root.transform, false);
		desc.transform.SetParent(root.transform, false);
		var onLabel = new UnityEventString();
		onLabel.AddListener(Bind<string>(label, "text"));
		var onDesc = new UnityEventString();
		onDesc.AddListener(Bind<string>(desc, "text"));
		T prefab = root.AddComponent<T>().Set("OnLabelChange", onLabel).Set("OnDescChange", onDesc);
		Engine.Prefab(root);
		Engine.AddResource("DebugMenu/Values/DebugValue_" + kind, prefab);
		return prefab;
	}

	static GameObject Child(string name, Component parent)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	public static void Build()
	{
		Value<DebugValuePrefab>("label");

		var action = Value<DebugValuePrefabAction>("action");
		var button = action.gameObject.AddComponent<Button>();
		button.onClick.AddListener(action.TriggerAction);

		var boolean = Value<DebugValuePrefabBool>("boolean");
		var toggle = Child("Toggle", boolean).AddComponent<Toggle>();
		toggle.onValueChanged.AddListener(boolean.SetBool);
		boolean.Set("toggle", toggle).Set("image", toggle.gameObject.AddComponent<Image>()).Set("checkmark", Child("Checkmark", toggle).AddComponent<Image>())
			.Set("onColor", Color.green).Set("offColor", Color.white);

		var slider = Value<DebugValuePrefabSlider>("slider");
		var bar = Child("Slider", slider).AddComponent<Slider>();
		var valueText = Child("Value", slider).AddComponent<Text>();
		var onValue = new UnityEventString();
		onValue.AddListener(Bind<string>(valueText, "text"));
		slider.Set("slider", bar).Set("OnValueStringChange", onValue);
		bar.onValueChanged.AddListener(slider.SetValue);

		var color = Value<DebugValuePrefabColor>("color");
		var preview = Child("Preview", color).AddComponent<Image>();
		var hex = Child("Hex", color).AddComponent<InputField>();
		hex.onEndEdit.AddListener(color.SetColor);
		var onColor = new UnityEventColor();
		onColor.AddListener(Bind<Color>(preview, "color"));
		var onSprite = new UnityEventSprite();
		onSprite.AddListener(Bind<Sprite>(preview, "sprite"));
		var onHex = new UnityEventString();
		onHex.AddListener(Bind<string>(hex, "text"));
		color.Set("OnColorChange", onColor).Set("OnSpriteChange", onSprite).Set("OnColorStringChange", onHex);

		var sprite = Value<DebugValuePrefabSprite>("sprite");
		var current = Child("Current", sprite).AddComponent<Image>();
		var options = Child("Options", sprite);
		var template = Child("Option", options.GetComponent<Transform>());
		template.AddComponent<Button>();
		Child("Icon", template.transform).AddComponent<Image>();
		var onSelect = new UnityEventSprite();
		onSelect.AddListener(sprite.SetSprite);
		var dropdown = Child("Dropdown", sprite).AddComponent<SpriteDropdown>().Set("optionsContainer", options).Set("mainObjectContainer", sprite.transform)
			.Set("template", template).Set("OnItemSelect", onSelect);
		var onShown = new UnityEventSprite();
		onShown.AddListener(Bind<Sprite>(current, "sprite"));
		sprite.Set("spriteDropdown", dropdown).Set("spriteList", new[] { new Sprite { name = "circle" }, new Sprite { name = "square" } }).Set("OnSpriteChange", onShown);
		current.gameObject.AddComponent<Button>().onClick.AddListener(dropdown.ToggleOptions);
	}
}
