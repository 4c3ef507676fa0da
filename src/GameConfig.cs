using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's settings, with plain defaults in code. The skins' materials are blank placeholders.
/// </summary>
public class GameConfig
{
    public static GameConfig instance = new GameConfig();
    public ConfigData data = new ConfigData();

    public class ConfigData
    {
        // Victory's replay loop draws from 30 up to maxLevel - 1, so maxLevel must stay above 31.
        public int maxLevel = 50;
        public int rateLevel = 5;
        public int rateCycle = 3;
        public int adsFrequency = 2;
        public MapSkin mapSkin = new MapSkin();
    }

    public class MapSkin
    {
        public List<MapData> skins = new List<MapData>
        {
            Skin("Forest", new Color(0.2f, 0.8f, 0.3f), new Color(1f, 0.85f, 0.2f)),
            Skin("Ocean", new Color(0.2f, 0.5f, 1f), new Color(1f, 0.4f, 0.6f))
        };
    }

    public class MapData
    {
        public List<Material> skyboxes;
        public Material maze;
        public List<Color> ballColors;
    }

    private static MapData Skin(string name, params Color[] ballColors)
    {
        return new MapData
        {
            skyboxes = new List<Material> { Placeholder(name + " day sky"), Placeholder(name + " night sky") },
            maze = Placeholder(name + " maze"),
            ballColors = new List<Color>(ballColors)
        };
    }

    private static Material Placeholder(string name)
    {
        return new Material(Shader.Find("Standard")) { name = name };
    }
}
