using UnityEngine;

/// <summary>Name of a scene object as the editor shows it.</summary>
public static class GameObjectExtension
{
    public static string GetName(this GameObject go)
    {
        return StartScript.GetName(go);
    }
}
