using System;
using System.Collections;
using System.Reflection;
using System.Resources;

using Microsoft.Win32;

namespace SFBInterface
{
    class LanguageTranslater
    {
        public static string translateLanguage(string language, string strtotranslate)
        {
            string translated = "";
            if (language != "English")
            {
                string strTestDll = "SFBInterface." + language;
                ResourceManager rmTest = new ResourceManager(strTestDll, Assembly.GetExecutingAssembly());
                if (rmTest.GetString(strtotranslate) != null)
                {
                    translated = rmTest.GetString(strtotranslate);
                    return translated;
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
        
        public static string getLanguageFromRegistry ()
        {           
            string languageString = "", displayName = "", language_name ="";
            RegistryKey mainKey, rk1, rk2;

            try
            {
                RegistryKey localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                mainKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Classes\\Installer\\Products"); // Open for checking microsoft installer
                rk1 = localKey.OpenSubKey("SOFTWARE\\Microsoft\\Office\\ClickToRun\\REGISTRY\\MACHINE\\Software\\Wow6432Node\\Microsoft\\Office"); // Open for checking click to run
                rk2 = localKey.OpenSubKey("SOFTWARE\\Microsoft\\Office\\ClickToRun\\REGISTRY\\MACHINE\\Software\\Microsoft\\Office"); // Open for checking click to run
                localKey.Close();
                LanguageTranslater language_translater = new LanguageTranslater();
                if (mainKey != null)
                {
                    string[] name = mainKey.GetSubKeyNames();
                    for (int i = 0; i < name.Length; i++)
                    {
                        RegistryKey key = mainKey.OpenSubKey(name[i]);
                        object tempName = key?.GetValue("ProductName");
                        if (tempName != null)
                        {
                            displayName = tempName.ToString();
                            if (displayName.Length >= 28 && displayName.Substring(0, 28) == "Microsoft Skype for Business")
                            {
                                languageString = Convert.ToString(key.GetValue("Language"));
                                if (languageString != "" && languageString != "0")
                                {
                                    key.Close();
                                    break;
                                }
                            }
                        }
                        key?.Close();
                    }
                    mainKey.Close();
                }
                if (rk1 != null)
                {
                    if (languageString == "" || languageString == "0")
                    {
                        string[] microsoftOffice = rk1.GetSubKeyNames();
                        for (int i = 0; i < microsoftOffice.Length; i++)
                        {
                            RegistryKey mainKey2 = rk1.OpenSubKey(microsoftOffice[i] + "\\Common\\InstalledPackages");
                            if (mainKey2 != null)
                            {
                                string[] name = mainKey2.GetSubKeyNames();
                                for (int j = 0; j < name.Length; j++)
                                {
                                    RegistryKey key = mainKey2.OpenSubKey(name[j]);
                                    object tempName = key?.GetValue("");
                                    if (tempName != null)
                                    {
                                        displayName = tempName.ToString();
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
                                mainKey2.Close();
                            }
                            if (languageString != "" && languageString != "0")
                            {
                                break;
                            }
                        }
                    }
                    rk1.Close();
                }
                if (rk2 != null)
                {
                    if (languageString == "" || languageString == "0")
                    {
                        string[] microsoftOffice2 = rk2.GetSubKeyNames();
                        for (int i = 0; i < microsoftOffice2.Length; i++)
                        {
                            RegistryKey mainKey2 = rk2.OpenSubKey(microsoftOffice2[i] + "\\Common\\InstalledPackages");
                            if (mainKey2 != null)
                            {
                                string[] name = mainKey2.GetSubKeyNames();
                                for (int j = 0; j < name.Length; j++)
                                {
                                    RegistryKey key = mainKey2.OpenSubKey(name[j]);
                                    object tempName = key?.GetValue("");
                                    if (tempName != null)
                                    {
                                        displayName = tempName.ToString();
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
                                mainKey2.Close();
                            }
                            if (languageString != "" && languageString != "0")
                            {
                                break;
                            }
                        }
                    }
                    rk2.Close();
                }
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
                return "";
            }          
        }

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
