using System;
using System.IO;
using Microsoft.Win32;
using SFBInterface;
using Xunit;

namespace BusyLightPlugin.Tests
{
    public class LanguageTranslaterTests
    {
        [Fact]
        public void TranslatesAKnownNoteAndKeepsAnUnknownOne()
        {
            Assert.Equal("Do not disturb", LanguageTranslater.translateLanguage("Translated_Languages", "Nicht stören"));
            Assert.Equal("Lunch", LanguageTranslater.translateLanguage("Translated_Languages", "Lunch"));
        }

        [Fact]
        public void FindsTheSkypeForBusinessLanguageInTheRegistry()
        {
            // Mono stores its registry in files under MONO_REGISTRY_PATH, so a new random folder
            // gives the test an empty registry.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            RegistryKey products = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Classes\\Installer\\Products");
            RegistryKey other = products.CreateSubKey("1");
            other.SetValue("ProductName", "Microsoft Office Professional Plus 2016");
            other.SetValue("Language", "1031");
            // Only a Skype for Business product counts. Another product with the same language
            // still gives "".
            Assert.Equal("", LanguageTranslater.getLanguageFromRegistry());

            RegistryKey skype = products.CreateSubKey("2");
            skype.SetValue("ProductName", "Microsoft Skype for Business 2016");
            skype.SetValue("Language", "1031");
            // Language 1031 maps to "German".
            Assert.Equal("German", LanguageTranslater.getLanguageFromRegistry());
        }
    }
}
