/*
 * Works out which language the installed client uses and looks up translated strings in the
 * assembly's embedded resources. getLanguageFromRegistry searches three registry locations in turn
 * for the client product's language code and stops at the first non-zero code it finds. It then
 * turns that code into a language name through the NAME_MAP table. translateLanguage takes a
 * language name and uses it to pick a resource set, falling back to the input text whenever no
 * translation exists.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Resources;

using Microsoft.Win32;

namespace SFBInterface
{
    class LanguageTranslater
    {
        /// <summary>
        /// Returns the input unchanged for "English"; for any other name it looks up the string as
        /// a key in the matching resource set, and returns the key itself when that set has no
        /// entry for it.
        /// </summary>
        public static string translateLanguage(string language, string strtotranslate)
        {
            if (language != "English")
            {
                // For example, the caller's language "Translated_Languages" gives the resource
                // base name "SFBInterface.Translated_Languages", which is resolved against this
                // assembly.
                string resourceName = "SFBInterface." + language;
                ResourceManager resourceManager = new ResourceManager(resourceName, Assembly.GetExecutingAssembly());
                // GetString returns null for a key that is absent, so text with no translation
                // goes back out exactly as it came in.
                if (resourceManager.GetString(strtotranslate) != null)
                {
                    return resourceManager.GetString(strtotranslate);
                }
                else
                {
                    return strtotranslate;
                }
            }
            else
            {
                return strtotranslate;
            }
        }
        
        /// <summary>
        /// Returns a language name such as "German", or "" when nothing is found, the code has no
        /// entry in NAME_MAP, or any step throws. The search goes through classic installer
        /// products first, then the 32-bit ClickToRun tree, then the native ClickToRun tree, and
        /// each later source is used only while no usable code has been found.
        /// </summary>
        public static string getLanguageFromRegistry ()
        {           
            string languageString = "", displayName = "", language_name ="";
            RegistryKey installerProductsKey, clickToRunWow6432Key, clickToRunKey;

            try
            {
                // The ClickToRun trees are read through the 64-bit registry view, while the
                // installer products key is opened through the default view of the running
                // process.
                RegistryKey localMachine64Key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                installerProductsKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Classes\\Installer\\Products"); // Open for checking microsoft installer
                clickToRunWow6432Key = localMachine64Key.OpenSubKey("SOFTWARE\\Microsoft\\Office\\ClickToRun\\REGISTRY\\MACHINE\\Software\\Wow6432Node\\Microsoft\\Office"); // Open for checking click to run
                clickToRunKey = localMachine64Key.OpenSubKey("SOFTWARE\\Microsoft\\Office\\ClickToRun\\REGISTRY\\MACHINE\\Software\\Microsoft\\Office"); // Open for checking click to run
                // Only the base key is released here; the subkeys opened from it keep their own
                // handles and are closed once each search finishes.
                localMachine64Key.Close();
                // NAME_MAP is an instance field, so this static method needs an instance in order
                // to read the table.
                LanguageTranslater language_translater = new LanguageTranslater();
                if (installerProductsKey != null)
                {
                    string[] subKeyNames = installerProductsKey.GetSubKeyNames();
                    for (int i = 0; i < subKeyNames.Length; i++)
                    {
                        RegistryKey key = installerProductsKey.OpenSubKey(subKeyNames[i]);
                        object productName = key?.GetValue("ProductName");
                        if (productName != null)
                        {
                            displayName = productName.ToString();
                            // The length check guards Substring, which would throw on names
                            // shorter than the 28-character prefix being compared.
                            if (displayName.Length >= 28 && displayName.Substring(0, 28) == "Microsoft Skype for Business")
                            {
                                languageString = Convert.ToString(key.GetValue("Language"));
                                // An empty or "0" language value counts as no answer, so scanning
                                // continues with the next product entry.
                                if (languageString != "" && languageString != "0")
                                {
                                    // The key is closed here because the break skips the close
                                    // call at the end of the loop body.
                                    key.Close();
                                    break;
                                }
                            }
                        }
                        key?.Close();
                    }
                    installerProductsKey.Close();
                }
                if (clickToRunWow6432Key != null)
                {
                    // The ClickToRun search runs only if the installer scan left the code empty or
                    // "0".
                    if (languageString == "" || languageString == "0")
                    {
                        string[] officeVersions = clickToRunWow6432Key.GetSubKeyNames();
                        for (int i = 0; i < officeVersions.Length; i++)
                        {
                            // Each child of the Office key is opened with
                            // "\Common\InstalledPackages" appended; children without that path
                            // return null and are skipped.
                            RegistryKey installedPackagesKey = clickToRunWow6432Key.OpenSubKey(officeVersions[i] + "\\Common\\InstalledPackages");
                            if (installedPackagesKey != null)
                            {
                                string[] subKeyNames = installedPackagesKey.GetSubKeyNames();
                                for (int j = 0; j < subKeyNames.Length; j++)
                                {
                                    RegistryKey key = installedPackagesKey.OpenSubKey(subKeyNames[j]);
                                    // An empty value name reads the key's default value, which
                                    // holds the package's product name in this layout.
                                    object productName = key?.GetValue("");
                                    if (productName != null)
                                    {
                                        displayName = productName.ToString();
                                        if (displayName.Length >= 28 && displayName.Substring(0, 28) == "Microsoft Skype for Business")
                                        {
                                            languageString = Convert.ToString(key.GetValue("ProductLanguage"));
                                            if (languageString != "" && languageString != "0")
                                            {
                                                key.Close();
                                                break;
                                            }
                                        }
                                    }
                                    key?.Close();
                                }
                                installedPackagesKey.Close();
                            }
                            // The inner break leaves only the package loop, so this check also
                            // ends the loop over versions once a code is found.
                            if (languageString != "" && languageString != "0")
                            {
                                break;
                            }
                        }
                    }
                    clickToRunWow6432Key.Close();
                }
                // The native ClickToRun tree is the last fallback and is searched with the same
                // pattern.
                if (clickToRunKey != null)
                {
                    if (languageString == "" || languageString == "0")
                    {
                        string[] officeVersions = clickToRunKey.GetSubKeyNames();
                        for (int i = 0; i < officeVersions.Length; i++)
                        {
                            RegistryKey installedPackagesKey = clickToRunKey.OpenSubKey(officeVersions[i] + "\\Common\\InstalledPackages");
                            if (installedPackagesKey != null)
                            {
                                string[] subKeyNames = installedPackagesKey.GetSubKeyNames();
                                for (int j = 0; j < subKeyNames.Length; j++)
                                {
                                    RegistryKey key = installedPackagesKey.OpenSubKey(subKeyNames[j]);
                                    object productName = key?.GetValue("");
                                    if (productName != null)
                                    {
                                        displayName = productName.ToString();
                                        if (displayName.Length >= 28 && displayName.Substring(0, 28) == "Microsoft Skype for Business")
                                        {
                                            languageString = Convert.ToString(key.GetValue("ProductLanguage"));
                                            if (languageString != "" && languageString != "0")
                                            {
                                                key.Close();
                                                break;
                                            }
                                        }
                                    }
                                    key?.Close();
                                }
                                installedPackagesKey.Close();
                            }
                            if (languageString != "" && languageString != "0")
                            {
                                break;
                            }
                        }
                    }
                    clickToRunKey.Close();
                }
                // A Hashtable returns null for a missing key, so an empty or unknown code such as
                // "0" ends as null and is turned into "" below.
                language_name = language_translater.NAME_MAP[languageString] as string;
                if (String.IsNullOrEmpty(language_name))
                {
                    return "";
                }
                else
                {
                    return language_name;
                }                
            }
            catch (System.Exception)
            {                
                // Any exception, such as a registry access error, also yields "", so callers only
                // ever have to handle the empty string.
                return "";
            }          
        }

        /// <summary>
        /// Maps numeric language codes, held as strings exactly as read from the registry, to the
        /// language names that getLanguageFromRegistry returns.
        /// </summary>
        private Hashtable NAME_MAP = new Hashtable() {
            { "1030", "Danish"},
            { "1033", "English"},
            { "3082", "Spanish"},
            { "1043", "Dutch"},
            { "1036", "French"},
            { "1031", "German" },
            { "1040", "Italian"},
            { "1041", "Japanese"},
            { "1042", "Korean"},
            { "2070", "Portuguese"},
            { "1049", "Russian" },
            { "1055", "Turkish" },
            { "1044", "Norwegian" },
            { "1045", "Polish" },
            { "1053", "Swedish" }
        };
    }
}
