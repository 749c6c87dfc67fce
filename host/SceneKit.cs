// Helpers for the scene builders: build objects with the prefab loader and give each plain UI widget
// reference that the builder leaves empty a fresh blank one, as the scene file's widgets would be.
using System;
using System.Reflection;
using K10.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class SceneKit
{
    private static readonly Type[] Widgets =
    {
        typeof(Button), typeof(Image), typeof(Slider), typeof(TextMeshProUGUI), typeof(TextMeshLocalizer),
        typeof(CanvasGroup), typeof(RectTransform), typeof(Transform), typeof(GameObject)
    };

    /// <summary>Builds a scene object from loader JSON and fills its empty widget references.</summary>
    public static GameObject Build(string json)
    {
        var root = ResourceLoader.Build(json);
        FillBlanks(root);
        return root;
    }

    /// <summary>Gives every empty serialized widget field under root a blank child object.</summary>
    public static void FillBlanks(GameObject root)
    {
        foreach (var component in root.GetComponentsInChildren<MonoBehaviour>(true))
        {
            for (var type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (Array.IndexOf(Widgets, field.FieldType) < 0 || (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null))
                        continue;
                    if (field.GetValue(component) as UnityEngine.Object == null)
                        field.SetValue(component, Blank(field.FieldType, field.Name, component.transform));
                }
            }
        }
    }

    private static object Blank(Type type, string name, Transform parent)
    {
        var go = new GameObject(name.TrimStart('_'));
        go.transform.SetParent(parent, false);
        if (type == typeof(GameObject)) return go;
        if (type == typeof(Transform)) return go.transform;
        if (type == typeof(TextMeshLocalizer)) go.AddComponent<TextMeshProUGUI>();
        if (type == typeof(Button)) go.AddComponent<Image>();
        return type == typeof(RectTransform) ? go.AddComponent<RectTransform>() : go.AddComponent(type);
    }
}
