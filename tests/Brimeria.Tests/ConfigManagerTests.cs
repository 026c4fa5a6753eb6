/*
 * Checks ConfigManager's load and save round trip on argbled.xml in the test output folder: a
 * missing file yields the default settings and is written out, saved changes are read back, a
 * partial file leaves absent sections null, and a truncated file makes LoadConfig throw.
 */
using System;
using System.IO;
using Xunit;

namespace Brimeria.Tests
{
    // One class, so these tests run one after another on the one argbled.xml beside the tests.
    public class ConfigManagerTests
    {
        private static readonly string FilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "argbled.xml");

        /// <summary>
        /// xUnit builds a new instance for each test, so each one starts with no file; File.Delete
        /// does nothing when the file is absent.
        /// </summary>
        public ConfigManagerTests()
        {
            File.Delete(FilePath);
        }

        [Fact]
        public void NoFileGivesTheDefaultsAndWritesThem()
        {
            ArgbLedXml config = ConfigManager.LoadConfig();

            Assert.True(File.Exists(FilePath));
            Assert.Equal("Rainbow", config.SelectedMode);
            Assert.Equal(50, config.Rainbow.Speed);
            Assert.Equal(2, config.Runway.Speed);
            Assert.Equal(60, config.Customize.Brightness);
        }

        [Fact]
        public void ASavedChangeIsReadBack()
        {
            ArgbLedXml config = ConfigManager.LoadConfig();
            config.SelectedMode = "Serial";
            config.Seria.Brightness = 100;
            config.Cinematic = true;
            ConfigManager.SaveConfig(config);

            ArgbLedXml loaded = ConfigManager.LoadConfig();
            Assert.Equal("Serial", loaded.SelectedMode);
            Assert.Equal(100, loaded.Seria.Brightness);
            Assert.True(loaded.Cinematic);
            // LedCount was never set here, so 40 shows that values left alone survive the save and
            // reload unchanged.
            Assert.Equal(40, loaded.Seria.LedCount);
        }

        [Fact]
        public void AFileWithoutAModeGivesNullForItAndMalformedXmlThrows()
        {
            File.WriteAllText(FilePath, "<ArgbLedXml><SelectedMode>Runway</SelectedMode><Runway><Brightness>70</Brightness></Runway></ArgbLedXml>");
            ArgbLedXml config = ConfigManager.LoadConfig();
            Assert.Equal(70, config.Runway.Brightness);
            // The written XML has no Rainbow element, so Rainbow comes back null instead of taking
            // its default values.
            Assert.Null(config.Rainbow);

            File.WriteAllText(FilePath, "<ArgbLedXml><SelectedMode>");
            Assert.Throws<InvalidOperationException>(() => ConfigManager.LoadConfig());
        }
    }
}
