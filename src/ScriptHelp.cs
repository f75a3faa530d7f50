/*
 * Reflection and hierarchy helpers: finds a type by name in the executing assembly and lists all
 * transforms under a GameObject.
 */
using System;
using UnityEngine;
using System.Reflection;

public static class ScriptHelp
{
    public static Type GetType(string classname)
    {
        Assembly assb = Assembly.GetExecutingAssembly();
        return assb.GetType(classname);
    }

    public static Transform[] GetAllChild(GameObject obj)
    {
        return obj.GetComponentsInChildren<Transform>();
    }
}
