/*
 * Translates message codes into text for the selected language. On the first public GetMessage
 * call it loads one TextAsset per code in validLanguages from Resources/Localization, parses each
 * into a dictionary held by an IdiomData, and from then on answers lookups against userLanguage.
 * Keys are matched after lower-casing and removing spaces, so "Main Menu" and "mainmenu" find the
 * same entry. Failed lookups return short markers rather than throwing: "?" for an unknown code,
 * "." for a language with no loaded file, and "-" when userLanguage is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalizationManager : MonoBehaviour
{
    public static List<string> validLanguages = new List<string>() { "en", "pt_BR", "zh", "nl", "fi", "fr", "de", "id", "it", "ja", "ko", "pt_PT", "es", "ru", "tr", "vi", "ar" };

    public static string errorCode = "--localization error: message invalid--";
    public static string errorLang = "--localization error: language invalid--";
    public static string errorInit = "--localization error: failed to initialize--";

    public class IdiomData
    {
        public string language;
        public TextAsset textfile;
        public Dictionary<string, string> messageCodesToMessages;

        public IdiomData(string lang, TextAsset file)
        {
            language = lang;
            textfile = file;
            messageCodesToMessages = ParseFile(file);
        }

        private Dictionary<string, string> ParseFile(TextAsset localizationFile)
        {
            // Lines end in \r\n or \n, whatever the platform, and empty lines are dropped.
            string[] lines = localizationFile.text.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
            Dictionary<string, string> returnValue = new Dictionary<string, string>();
            foreach (string line in lines)
            {
                // Splitting into at most two parts keeps any later "~" inside the message, so
                // "title~A~B" stores "A~B" under "title". A line with no separator gives one part
                // and is skipped.
                string[] entry = line.Split(new string[] { "~" }, 2, System.StringSplitOptions.RemoveEmptyEntries);
                if (entry.Length >= 2)
                {
                    // When two lines normalize to the same key, the first is kept and later ones
                    // are ignored, so Add never meets a duplicate.
                    if (!returnValue.ContainsKey(StandarizeString(entry[0])))
                    {
                        returnValue.Add(StandarizeString(entry[0]), entry[1]);
                    }
                }
            }
            return returnValue;
        }

        public string GetMessage(string code)
        {
            code = StandarizeString(code);
            if (messageCodesToMessages.ContainsKey(code))
            {
                return messageCodesToMessages[code];
            }
            return "?";
        }

        private string StandarizeString(string s)
        {
            s = s.ToLower();
            s = s.Replace(" ", string.Empty);
            return s;
        }
    }

    private static string defaultLanguage = "en";
    public static string userLanguage = null;
    private static bool initialized = false;
    /// <summary>
    /// Keyed by language code, and it holds only languages whose file was found, since
    /// Resources.Load returns null for a missing resource and that language is skipped.
    /// </summary>
    private static Dictionary<string, IdiomData> idiomsData;

    private static void Initialize()
    {
        idiomsData = new Dictionary<string, IdiomData>();
        foreach (string l in validLanguages)
        {
            TextAsset file = (TextAsset)(Resources.Load("Localization/" + l, typeof(TextAsset)));
            if (file != null)
            {
                idiomsData.Add(l, new IdiomData(l, file));
            }
        }
        // Runs on the first GetMessage and sets userLanguage to "en" unless a language was set
        // earlier.
        if (string.IsNullOrEmpty(userLanguage))
        {
            userLanguage = defaultLanguage;
        }
        initialized = true;
    }

    private static string GetMessage(string lang, string code)
    {
        if (idiomsData.ContainsKey(lang))
        {
            return idiomsData[lang].GetMessage(code);
        }
        return ".";
    }

    /// <summary>
    /// Line breaks are stripped from every result, so a message never spans lines. Only the file
    /// loading is cached, so a change to userLanguage after the first call applies to the next
    /// lookup.
    /// </summary>
    public static string GetMessage(string code)
    {
        if (!initialized)
        {
            Initialize();
        }
        if (string.IsNullOrEmpty(userLanguage))
        {
            return "-";
        }
        return GetMessage(userLanguage, code).Replace("\n", string.Empty).Replace("\r", string.Empty);
    }
}
