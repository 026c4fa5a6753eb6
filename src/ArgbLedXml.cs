/*
 * Keeps the lighting settings in argbled.xml beside the executable. ArgbLedXml holds the selected
 * mode name, a brightness, LED count and speed set for each of four modes, a Cinematic flag and a
 * customize brightness. LoadConfig deserializes the file, or, when it is absent, builds defaults
 * and writes them through SaveConfig first, so the next load reads the file. Nothing is cached,
 * and each call reopens the file.
 */
using System;
using System.IO;
using System.Xml.Serialization;

[Serializable]
public class ArgbLedXml
{
    /// <summary>
    /// Free text, and nothing here checks it against the mode element names, so any string
    /// round-trips unchanged.
    /// </summary>
    [XmlElement("SelectedMode")]
    public string SelectedMode { get; set; }

    [XmlElement("Rainbow")]
    public ModeConfig Rainbow { get; set; }

    [XmlElement("Runway")]
    public ModeConfig Runway { get; set; }

    [XmlElement("OneColor")]
    public ModeConfig OneColor { get; set; }

    [XmlElement("Seria")]
    public ModeConfig Seria { get; set; }

    [XmlElement("Cinematic")]
    public bool Cinematic { get; set; }

    [XmlElement("Customize")]
    public CustomizeConfig Customize { get; set; }
}

[Serializable]
public class ModeConfig
{
    [XmlElement("Brightness")]
    public double Brightness { get; set; }

    [XmlElement("LedCount")]
    public double LedCount { get; set; }

    [XmlElement("Speed")]
    public double Speed { get; set; }
}

[Serializable]
public class CustomizeConfig
{
    [XmlElement("Brightness")]
    public double Brightness { get; set; }
}

public static class ConfigManager
{
    private const string ConfigFileName = "argbled.xml";

    // Load the configuration from the XML file
    public static ArgbLedXml LoadConfig()
    {
        string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigFileName);
        // Elements missing from an existing file leave their properties at the type default, so
        // the ModeConfig members can come back null. Malformed XML makes Deserialize throw.
        if (File.Exists(filePath))
        {
            using (FileStream fileStream = new FileStream(filePath, FileMode.Open))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ArgbLedXml));
                return (ArgbLedXml)serializer.Deserialize(fileStream);
            }
        }

        // Return default configuration if file doesn't exist
        ArgbLedXml defaultConfig = new ArgbLedXml
        {
            SelectedMode = "Rainbow",
            Rainbow = new ModeConfig { Brightness = 50, LedCount = 40, Speed = 50 },
            Runway = new ModeConfig { Brightness = 60, LedCount = 40, Speed = 2 },
            OneColor = new ModeConfig { Brightness = 60, LedCount = 40, Speed = 2 },
            Seria = new ModeConfig { Brightness = 60, LedCount = 40, Speed = 2 },
            Cinematic = false,
            Customize = new CustomizeConfig { Brightness = 60 }
        };

        SaveConfig(defaultConfig); // Save default configuration
        return defaultConfig;
    }

    // Save the configuration to the XML file
    public static void SaveConfig(ArgbLedXml config)
    {
        string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigFileName);
        // FileMode.Create truncates any existing file, so each save replaces every setting with
        // the object's current values.
        using (FileStream fileStream = new FileStream(filePath, FileMode.Create))
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ArgbLedXml));
            serializer.Serialize(fileStream, config);
        }
    }
}
