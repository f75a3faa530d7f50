// The project's prefab names.
public static class ResourceDef
{
    public const string UI_SETTING = "UI_Setting";
}
