/*
 * Loads the Resources asset Config/name and maps its JSON array into a list of T with LitJson.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class ConfigDataManager : Util.Singleton<ConfigDataManager>
{
    public List<T> LoadJson<T>(string name)
    {
        TextAsset text = ResourcesLoad.Load<TextAsset>("Config/" + name);
        return JsonMapper.ToObject<List<T>>(text.text);
    }
}
