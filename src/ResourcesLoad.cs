/*
 * Thin wrappers that load assets from Unity's Resources folders by path.
 */
using UnityEngine;

public static class ResourcesLoad
{
    public static Object Load(string path)
    {
        return Resources.Load(path);
    }

    public static T Load<T>(string path) where T : Object
    {
        return Resources.Load<T>(path);
    }
}
