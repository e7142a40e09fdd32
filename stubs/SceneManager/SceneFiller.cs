// Stand-in for the scene files, which are not written: the object references a scene would set on its components
// (serialized fields of UnityEngine.Object types left null) become blank placeholders of their types: a child
// GameObject holding the component, a blank asset. The game's own component types are filled in turn, to a small
// depth. A singleton type (one with a static Instance of its type) is made once per scene and shared, as is the
// scene's controller.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class SceneFiller
{
    public static void Fill(Component component, int depth = 3)
    {
        var made = new Dictionary<Type, Component> { [component.GetType()] = component };
        Fill(component, depth, made);
    }

    static void Fill(Component component, int depth, Dictionary<Type, Component> made)
    {
        if (depth <= 0)
            return;
        for (Type type = component.GetType(); !IsEngine(type); type = type.BaseType)
        {
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType) || field.IsInitOnly
                    || field.IsDefined(typeof(NonSerializedAttribute), false)
                    || !(field.IsPublic || field.IsDefined(typeof(SerializeField), false))
                    || (UnityEngine.Object)field.GetValue(component) != null)
                    continue;
                var value = Blank(field.FieldType, field.Name, component.transform, depth, made);
                if (value != null)
                    field.SetValue(component, value);
            }
        }
    }

    static bool IsEngine(Type type)
    {
        return type == null || type.Namespace != null && type.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal);
    }

    static bool IsSingleton(Type type)
    {
        const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
        foreach (var member in type.GetMember("Instance", MemberTypes.Field | MemberTypes.Property, flags))
        {
            var memberType = member is FieldInfo field ? field.FieldType : ((PropertyInfo)member).PropertyType;
            if (memberType.IsAssignableFrom(type))
                return true;
        }
        return false;
    }

    static UnityEngine.Object Blank(Type type, string name, Transform parent, int depth, Dictionary<Type, Component> made)
    {
        if (type.IsAbstract || type.ContainsGenericParameters)
            return null;
        if (type == typeof(GameObject))
            return Child(name, parent);
        if (!typeof(Component).IsAssignableFrom(type))
        {
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                return null;
            var asset = (UnityEngine.Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }
        if (made.TryGetValue(type, out var found))
            return found;
        // Made inactive and filled before it wakes, as a loaded scene is.
        var go = Child(name, parent, false);
        var component = go.AddComponent(type);
        if (IsSingleton(type))
            made[type] = component;
        if (!IsEngine(type))
            Fill(component, depth - 1, made);
        go.SetActive(true);
        return component;
    }

    static GameObject Child(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        go.SetActive(active);
        go.transform.SetParent(parent, false);
        return go;
    }
}
