/*
 * Save ignores the scene and always returns a new WeatherData named "晴天".
 */
using UnityEngine;

/// <summary>场景的天气（Canvas/weather）</summary>
public class weather : MonoBehaviour
{
    public class WeatherData
    {
        public string name;
    }

    public static object Save()
    {
        WeatherData data = new WeatherData();
        data.name = "晴天";
        return data;
    }
}
