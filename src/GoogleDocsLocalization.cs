using GoogleDocsForUnity;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Component for localized text read from the "Localization" sheet; values holds the active
/// language's strings.
/// </summary>
public class GoogleDocsLocalization : MonoBehaviour {

    //Private static varfiable to track the singleton
   private static GoogleDocsLocalization instance = null;
 
    //Required variables
    private int currentLanguage;
    /// <summary>
    /// A name's position in this list is the language index that picks the sheet column. Entries
    /// are matched against Application.systemLanguage.ToString().
    /// </summary>
    public List<string> languages = new List<string>();
    //Data for active lessons (storage for text data from row values)
    public Dictionary<string, string> values = new Dictionary<string, string>();

    public bool IsKorean
    {
        get { return currentLanguage == 1; }
    }

    // Use this for initialization
    void Start () {
    }

    //Update data (load new language), should be called from an external class when the language is changed
    public void UpdateData()
    {
        //Get language row from datasheet (pick correct collumn)
        currentLanguage = languages.IndexOf(Application.systemLanguage.ToString());
        // A system language missing from the list falls back to index 1, so IsKorean then reports
        // true.
        if (currentLanguage == -1) {
            currentLanguage = 1;
        }

        //Scrape data from datasheet using CELL RANGES
        values = GoogleDocAPI.GetDictionary<string, string>("Localization", new GDCellDictionaryRange(new GDCellRange("A2", GDRanageDirection.Collumn), currentLanguage + 1, 0), 0);
    }

    //Retrieve a localized value by key, or the key itself if it is missing
    public string Get(string key)
    {
        // A missing key returns the key itself, so untranslated text shows its key.
        if (!values.ContainsKey(key))
        {
            return key;
        }
        return values[key];
    }

    public string Format(string key, object param)
    {
        // The localized string is the format pattern, so its {n} placeholders must fit the
        // arguments or string.Format throws FormatException.
        return string.Format(Get(key), param);
    }

    public string Format(string key, object param1, object param2)
    {
        return string.Format(Get(key), param1, param2);
    }

    // Reload the sheet data and update the values
    void Refresh()
    {
        // Sheets are fetched again before UpdateData so it reads the new values.
        foreach (GoogleDocTemplate doc in GoogleDocConnectorSettings.Instance.docs)
        {
            GoogleDocReader.RetivePublicSheetData(doc, false);
        }
        UpdateData();
    }

    public void Quit()
    {
        Application.Quit();
    }

    public static GoogleDocsLocalization Instance
    {
        get
        {
            // First, lets see we have an instance already and use that if possible
            if (instance == null)
            {
                //Find an instance
                instance = FindObjectOfType<GoogleDocsLocalization>();
                // A GoogleDocsLocalization must exist in the scene before first access. The first
                // access also loads the data.
                instance.UpdateData();
            }

            return instance;
        }
    }
}
