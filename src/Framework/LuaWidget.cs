// The project's scripted widget: runs luaScript with MoonSharp at Start, the widget as global `self`.
using MoonSharp.Interpreter;
using UnityEngine;

public class LuaWidget : IUIWidget
{
    public string luaScript;

    private void Start()
    {
        if (string.IsNullOrEmpty(luaScript))
        {
            return;
        }
        UserData.RegisterType<LuaWidget>();
        Script script = new Script();
        script.Globals["self"] = UserData.Create(this);
        try
        {
            script.DoString(luaScript);
        }
        catch (InterpreterException e)
        {
            Debug.LogError("LuaWidget " + name + ": " + e.DecoratedMessage);
        }
    }
}
