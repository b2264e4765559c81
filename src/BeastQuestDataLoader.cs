/*
 * Builds the game's configuration tables (worlds, in-app products, settings, artifacts, secret
 * codes, artifact reveal costs) by parsing XML text and passing each top-level tag to a
 * per-section parser. Awake registers the instance and sets locale-only mode; Start parses the
 * bundled configuration and then the web one. The static DataLoaded flag lets the Instance getter
 * parse the bundled configuration on first access. A coroutine can save a downloaded zip, from
 * which ExtractXMLFromZip reads localization files, falling back to bundled text.
 */
using System.IO;
using Ionic.Zip;
using SBS.XML;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public class BeastQuestDataLoader : MonoBehaviour
{
    public enum CurrencyType
    {
        GEMS = 0,
        CASH = 1,
    }

    /// <summary>
    /// One in-app product keyed by product_id; quantity is -1 when the XML omits it, and gems,
    /// potions and coins stay 0 when absent.
    /// </summary>
    public struct InappData
    {
        public float price;
        public CurrencyType currencyType;
        public int quantity; 
        public int gems;
        public int potions;
        public int coins;
        public bool bestValue;
    }

    /// <summary>
    /// Per-world purchase data keyed by the world's tag name; bundleVersion and treasuresCount
    /// default to 0.
    /// </summary>
    public struct WorldData
    {
        public float price;
        public CurrencyType currencyType;
        public int bundleVersion;
        public int treasuresCount;
    }

    // CONFIG
    private string configurationZipPwd = OBFS("");

    private const string configurationFile = "config.xml";
    private const string configurationFileWeb = "configWeb.xml";
    static string configurationZipFile = "config_v5.zip";
    public static string localizationsGenericFile = "translations.xml";
    public static string localizationsNanookFile = "translations_nanook.xml";
    public static string localizationsSepronFile = "translations_sepron.xml";
    public static string localizationsEposFile = "translations_epos.xml";
    public static string configurationZipURL = "https://cdn.example/production/";

	public Dictionary<int,ArtifactRevealValue> ArtifactsRevealValuesDictionary = new Dictionary<int, ArtifactRevealValue> ();
	public Dictionary<string, string> SecretCodes = new Dictionary<string, string> ();
	public Dictionary<Artifact.ArtifactTypes,Artifact> ArtifactsDictionary = new Dictionary<Artifact.ArtifactTypes,Artifact>();
    public Dictionary<string, InappData> InappDataDictionary = new Dictionary<string, InappData>();
    public Dictionary<string, WorldData> WorldsDataDictionary = new Dictionary<string, WorldData>();
    public Dictionary<string, float> SettingsDictionary = new Dictionary<string, float>();

    protected static BeastQuestDataLoader instance;
    /// <summary>
    /// Reading Instance while nothing is loaded and no parse is running halts a running download
    /// and parses the bundled configuration synchronously before returning; null is returned when
    /// no instance has been assigned.
    /// </summary>
    public static BeastQuestDataLoader Instance
    {
        get
        {
            BeastQuestDataLoader data = instance;
            if (null == data)
            {
                return null;
            }
            else
            {
                if (!DataLoaded && !data.dataParsing)
                {
                    if (data.downloadingZip)
                    {
                        data.stopDownloading = true;
                    }

                    data.TryLoadingXMLsFromZip();
                }
            }
            return data;
        }
        set { instance = value; }
    }

    /// <summary>
    /// Builds the key as "world_" plus the id, matching the tag names ParseWorldData stores, so
    /// worldId "forest" reads the &lt;world_forest&gt; entry. It reads the field rather than
    /// Instance, so no on-demand parse is triggered, and returns 0 when nothing is loaded or the
    /// world is absent.
    /// </summary>
    public static int GetBundleVersion(string worldId)
    {
        if(!DataLoaded || instance == null)
        {
            return 0;
        }

        WorldData data;
        if (instance.WorldsDataDictionary.TryGetValue(string.Concat("world_", worldId), out data))
        {
            return data.bundleVersion;
        }

        return 0;
    }

    // *************************
    public TextAsset configuration;
    public TextAsset configurationWeb;
    public TextAsset localizationsGeneric;
    public TextAsset localizationsNanook;
    public TextAsset localizationsSepron;
    public TextAsset localizationsEpos;

    public bool onlyLocale;
    /// <summary>
    /// Static, so one flag covers the whole process; Start sets it from onlyLocale before parsing
    /// so the Instance getter does not begin a second parse.
    /// </summary>
    public static bool DataLoaded;
    protected bool downloadingZip;
    protected bool stopDownloading;
    protected bool dataParsing;

    /// <summary>
    /// Scrambles each character by XORing its low byte with its distance from the end (len - i) and
    /// its high byte with its index i; in a two-character string, 'A' (0x0041) at i = 0 becomes
    /// 0x0043, 'C'.
    /// </summary>
    static string OBFS(string str)
    {
        int len = str.Length;
        char[] newstr = new char[len];
        for (int i = 0; i < newstr.Length; i++)
        {
            char c = str[i];
            byte bLow = (byte)(c ^ (len - i));
            byte bHigh = (byte)((c >> 8) ^ i);
            newstr[i] = (char)((bHigh << 8) | bLow);
        }
        return new string(newstr);
    }

    /// <summary>
    /// Coroutine that fetches the configuration zip and writes it to persistent storage.
    /// downloadingZip stays true while it runs; when the Instance getter sets stopDownloading, both
    /// flags are reset, the wait continues until the request finishes, and the file is still saved
    /// but not parsed.
    /// </summary>
    IEnumerator DownloadZip()
    {
        Debug.Log("@config - *** DownloadZip");
        downloadingZip = true;
        // The tick-count query value makes each request URL unique, so a cache along the way does
        // not serve an old zip.
        WWW zipLoader = new WWW(configurationZipURL + configurationZipFile + "?nocache=" + System.Environment.TickCount);
        while (!zipLoader.isDone)
        {
            if (stopDownloading)
            {
                downloadingZip = false;
                stopDownloading = false;
                Debug.Log("@config - Download configuration STOPPED!");
            }
            yield return new WaitForEndOfFrame();
        }
        // On a network error nothing is written and both flags are cleared, leaving any previously
        // saved zip in place.
        if (zipLoader.isDone && string.IsNullOrEmpty(zipLoader.error))
        {
            // Save new zip file to Device
            using (FileStream fs = new FileStream(Path.Combine(Application.persistentDataPath, configurationZipFile), FileMode.Create))
            {
                fs.Seek(0, SeekOrigin.Begin);
                fs.Write(zipLoader.bytes, 0, zipLoader.bytes.Length);
                fs.Flush();
            }
            zipLoader.Dispose();

            // downloadingZip is false here only if a stop was seen during the wait, in which case
            // the coroutine ends without loading.
            if (downloadingZip)
            {
                Debug.Log("@config - Download configuration OK, configurations will be loaded from new zip!");
            }
            else
            {
                Debug.Log("@config - Download configuration OK!");
                yield break;
            }
        }
        else
        {
            Debug.Log("@config - Download configuration error:\n" + zipLoader.error);
            zipLoader.Dispose();
            downloadingZip = false;
            stopDownloading = false;
            yield break;
        }

        // Try loading from Zip
        if (!DataLoaded && !stopDownloading)
        {
            // TryLoadingXMLsFromZip parses the bundled configuration TextAsset, not the saved zip.
            TryLoadingXMLsFromZip();
        }
        downloadingZip = false;
        stopDownloading = false;
    }

    /// <summary>
    /// Parses the bundled configuration without a version check and marks data as loaded.
    /// </summary>
    protected void TryLoadingXMLsFromZip()
    {
        ParseConfigXML(configuration.text, false);
        DataLoaded = true;
    }

    protected void ParseWorldData(XMLNode node, string worldId)
    {
        float price = node.GetAttributeAsFloat("price");
        string cStr = node.GetAttributeAsString("currencyType");
        var currencyType = CurrencyType.GEMS;
        // Any currencyType other than "cash" in any letter case, including a missing one, maps to
        // GEMS.
        if (cStr != null && cStr.ToLower().Equals("cash"))
        {
            currencyType = CurrencyType.CASH;
        }
        WorldData worldData = new WorldData
        {
            price = price,
            currencyType = currencyType,
            bundleVersion = node.GetAttributeAsInt("bundleVersion", 0),
            treasuresCount = node.GetAttributeAsInt("treasures", 0),
        };
        // Dictionary.Add throws on a repeated world tag within one parse; ParseConfigXML replaces
        // the dictionary first, so the same tag in a later parse is accepted.
        WorldsDataDictionary.Add(worldId, worldData);
    }

    protected void PrintWorldsData()
    {
        Debug.Log("******** PrintWorldsData ********");
        foreach (var data in WorldsDataDictionary)
        {
            Debug.Log("WorldId " + data.Key.ToString() + " price " + data.Value.price.ToString() + " currencyType " + data.Value.currencyType);
        }
    }

    protected void ParseInappData(XMLNode node)
    {
        string id = node.GetAttributeAsString("product_id");
        float price = node.GetAttributeAsFloat("price");

        // -1 marks an absent quantity so it differs from an explicit 0.
        int quantity = -1;
        if (node.HasAttribute("quantity"))
        {
            quantity = node.GetAttributeAsInt("quantity");
        }
        bool bestValue = false;
        if (node.HasAttribute("best_value"))
        {
            // Only the value 1 sets bestValue; 0, 2 or any other integer leaves it false.
            bestValue = node.GetAttributeAsInt("best_value") == 1;
        }

        var inAppData = new InappData();
        inAppData.price = price;
        inAppData.quantity = quantity;
        inAppData.bestValue = bestValue;
        if (node.HasAttribute("gems"))
        {
            inAppData.gems = node.GetAttributeAsInt("gems");
        }
        if (node.HasAttribute("potions"))
        {
            inAppData.potions = node.GetAttributeAsInt("potions");
        }
        if (node.HasAttribute("coins"))
        {
            inAppData.coins = node.GetAttributeAsInt("coins");
        }

        string cStr = node.GetAttributeAsString("currencyType");
        var currencyType = CurrencyType.GEMS;
        if (cStr != null && cStr.ToLower().Equals("cash"))
        {
            currencyType = CurrencyType.CASH;
        }
        inAppData.currencyType = currencyType;

        // A repeated product_id within one parse throws from Dictionary.Add.
        InappDataDictionary.Add(id, inAppData);
    }

	void ParseSecretCodeData (XMLNode kNode)
	{
		string codeId = kNode.GetAttributeAsString ("id");
		string code = kNode.GetAttributeAsString ("code");
		// The first code read for an id wins; SecretCodes is not reset between parses, so a later
		// file cannot replace an existing code.
		if (!SecretCodes.ContainsKey (codeId))
			SecretCodes.Add (codeId, code);
	}

	void ParseArtifactRevealValuesData(XMLNode kNode)
	{
		ArtifactRevealValue kArtifactRevealValue = new ArtifactRevealValue(kNode.GetAttributeAsString("currencyType"), kNode.GetAttributeAsInt("amount"));
		ArtifactsRevealValuesDictionary.Add(kNode.GetAttributeAsInt("step"), kArtifactRevealValue);
		// Max step is the entry count minus one: steps 0 to 3 give count 4 and REVEAL_MAX_STEP 3.
		// A repeated step throws from Add.
		Artifact.REVEAL_MAX_STEP = ArtifactsRevealValuesDictionary.Count - 1;
	}
	
	void ParseArtifactData (XMLNode kNode)
	{
		// Enum.Parse throws on a name outside the enum, and bool.Parse below accepts only true or
		// false in any case, so a bad attribute aborts the whole parse.
		Artifact.ArtifactTypes eID = (Artifact.ArtifactTypes)System.Enum.Parse(typeof(Artifact.ArtifactTypes), kNode.GetAttributeAsString ("id"));
		Artifact.ArtifactCategories eCategory = (Artifact.ArtifactCategories)System.Enum.Parse(typeof(Artifact.ArtifactCategories), kNode.GetAttributeAsString ("category"));
		
		Artifact kArtifact = new Artifact (eID, eCategory);
		
		if (kNode.HasAttribute ("rarity")) kArtifact.ArtifactRarity = (Artifact.ArtifactRarities)System.Enum.Parse(typeof(Artifact.ArtifactRarities), kNode.GetAttributeAsString ("rarity"));
		if (kNode.HasAttribute ("unlockedByCode")) kArtifact.UnlockedByCode = bool.Parse(kNode.GetAttributeAsString ("unlockedByCode"));
		if (kNode.HasAttribute ("unlockedInOpenWorld")) kArtifact.UnlockedInOpenWorld = bool.Parse(kNode.GetAttributeAsString ("unlockedInOpenWorld"));
		if (kNode.HasAttribute ("disabled")) kArtifact.Disabled = bool.Parse(kNode.GetAttributeAsString ("disabled"));

		for(int i = 0; i < kNode.children.Count; i++)
		{
			XMLNode kInnerNode = kNode.children [i] as XMLNode;
            // A level child without a level attribute counts as level 1, so two such children
            // collide in LevelValues.Add.
            int iLevel = 1;
            int iUpgradePieces = 0;
            int iCostPerPiece = 0;
            string stringValue = string.Empty;
            float fValue1 = 0, fValue2 = 0, fValue3 = 0;


            if(kInnerNode.HasAttribute ("level")) iLevel = kInnerNode.GetAttributeAsInt("level");
			if(kInnerNode.HasAttribute ("stringValue")) stringValue = kInnerNode.GetAttributeAsString ("stringValue");
			if(kInnerNode.HasAttribute ("value1")) fValue1 = kInnerNode.GetAttributeAsFloat ("value1");
			if(kInnerNode.HasAttribute ("value2")) fValue2 = kInnerNode.GetAttributeAsFloat ("value2");
			if(kInnerNode.HasAttribute ("value3")) fValue3 = kInnerNode.GetAttributeAsFloat ("value3");
			if(kInnerNode.HasAttribute ("upgradePieces")) iUpgradePieces = kInnerNode.GetAttributeAsInt ("upgradePieces");
			if(kInnerNode.HasAttribute ("costPerPiece")) iCostPerPiece = kInnerNode.GetAttributeAsInt ("costPerPiece");

			// Only logs; the level is still added with the piece count it was given.
			if(iLevel == 1 && iUpgradePieces != 4) Debug.LogError ("ParseArtifactData -> Error in XML , first level MUST have 4 pieces!");

			kArtifact.LevelValues.Add(iLevel, new ArtifactLevelValues(stringValue, fValue1, fValue2, fValue3, iUpgradePieces, iCostPerPiece));
		}

        // Max level equals the number of child nodes, which matches the highest level only when
        // levels run 1..n without gaps.
        kArtifact.ArtifactMaxLevel = kNode.children.Count;

		ArtifactsDictionary.Add (eID, kArtifact);
	}

    protected void PrintInAppData()
    {
        Debug.Log("******** PrintInAppData ********");
        foreach (var data in InappDataDictionary)
        {
            Debug.Log("product_id " + data.Key.ToString()
                      + " price " + data.Value.price.ToString()
                      + " quantity " + data.Value.quantity.ToString());
        }
    }

    /// <summary>
    /// A repeated id overwrites the earlier value, and ParseConfigXML does not reset this
    /// dictionary, so in Start the configurationWeb values override matching ones from
    /// configuration.
    /// </summary>
    protected void ParseSettingsData(XMLNode node)
    {
        string id = node.GetAttributeAsString("id");
        float val = node.GetAttributeAsFloat("value");
        float foundVal;
        if (SettingsDictionary.TryGetValue(id, out foundVal))
        {
            SettingsDictionary[id] = val;
        }
        else
        {
            SettingsDictionary.Add(id, val);
        }
    }

    /// <summary>
    /// Splits the attribute on commas and parses each piece with the invariant culture, so "1.5,2"
    /// gives {1.5, 2} on any device locale; an empty piece makes float.Parse throw.
    /// </summary>
    protected float[] ParseArrayData(XMLNode node, string type)
    {
        var list = new List<float>();
        var parentVal = node.GetAttributeAsString(type);
        var vals = parentVal.Split(',');
        for (int i = 0; i < vals.Length; i++)
            list.Add(float.Parse(vals[i], CultureInfo.InvariantCulture));
        return list.ToArray();
    }

    protected bool[] ParseBoolArrayData(XMLNode node, string type)
    {
        var list = new List<bool>();
        string parentVal = node.GetAttributeAsString(type);
        var vals = parentVal.Split(','); // 1, 0
        for (int i = 0; i < vals.Length; i++)
        {
            vals[i] = vals[i].Trim();
            // Only an exact "1" after trimming is true, so "1, 0, yes" gives {true, false, false}.
            list.Add(vals[i] == "1");
        }
        return list.ToArray();
    }

    /// <summary>
    /// Replaces four section dictionaries before reading, so each parse keeps only the worlds,
    /// in-app products, artifacts and reveal costs of its own text, while settings and secret codes
    /// carry over. dataParsing stops the Instance getter from starting another parse while this
    /// runs.
    /// </summary>
    protected void ParseConfigXML(string dataText, bool checkVersion)
    {
        dataParsing = true;
        // Clear all dictionaries!
        ArtifactsRevealValuesDictionary = new Dictionary<int, ArtifactRevealValue>();
        ArtifactsDictionary = new Dictionary<Artifact.ArtifactTypes, Artifact>();
        InappDataDictionary = new Dictionary<string, InappData>();
        WorldsDataDictionary = new Dictionary<string, WorldData>();


        var reader = new XMLReader();
        XMLNode rootNode = reader.read(dataText).children[0] as XMLNode;

        if (checkVersion)
        {
            // if version is lower then the configuration, don't update!
            var actualVersion = rootNode.GetAttributeAsInt("version", 0);
            // With checkVersion the given text is compared with the bundled configuration: given
            // version 3 and bundled 5 uses the bundled root and logs a warning; given 6 and
            // bundled 5 keeps the given root. A missing version reads as 0.
            XMLNode webRootNode = reader.read(configuration.text).children[0] as XMLNode;
            var configVersion = webRootNode.GetAttributeAsInt("version", 0);
            if (configVersion >= actualVersion)
            {
                if (configVersion > actualVersion)
                {
                    Debug.LogWarning("@config - Configuration out of date!");
                }
                rootNode = webRootNode;
            }
        }

        // Each top-level tag is checked against every known section name, and unknown tags are
        // skipped.
        int len = rootNode.children.Count;
        for (int i = 0; i < len; i++)
        {
            XMLNode kNode = rootNode.children[i] as XMLNode;
            if (kNode.tagName.Equals("worlds"))
            {
                int lenn = kNode.children.Count;
                for (int j = 0; j < lenn; j++)
                {
                    XMLNode innerNode = kNode.children[j] as XMLNode;
                    // Each child's tag name is the dictionary key, which GetBundleVersion rebuilds
                    // as "world_" plus an id.
                    ParseWorldData(innerNode, innerNode.tagName);
                }
            }
            if (kNode.tagName.Equals("inapps"))
            {
                int lenn = kNode.children.Count;
                for (int j = 0; j < lenn; j++)
                {
                    XMLNode innerNode = kNode.children[j] as XMLNode;
                    ParseInappData(innerNode);
                }
            }
            if (kNode.tagName.Equals("settings"))
            {
                int lenn = kNode.children.Count;
                for (int j = 0; j < lenn; j++)
                {
                    XMLNode innerNode = kNode.children[j] as XMLNode;
                    // Settings sit one level deeper: each child of <settings> is a group whose own
                    // children are the id/value entries.
                    int jlen = innerNode.children.Count;
                    for (int jj = 0; jj < jlen; jj++)
                    {
                        XMLNode jInnerNode = innerNode.children[jj] as XMLNode;
                        ParseSettingsData(jInnerNode);
                    }
                }
            }
            if (kNode.tagName.Equals("artifacts"))
            {
                int lenn = kNode.children.Count;
                for (int j = 0; j < lenn; j++)
                {
                    XMLNode innerNode = kNode.children[j] as XMLNode;
                    ParseArtifactData(innerNode);
                }
            }
            if (kNode.tagName.Equals("secret_codes"))
            {
                int lenn = kNode.children.Count;
                for (int j = 0; j < lenn; j++)
                {
                    XMLNode innerNode = kNode.children[j] as XMLNode;
                    ParseSecretCodeData(innerNode);
                }
            }
            if (kNode.tagName.Equals("artifacts_reveal_costs"))
            {
                int lenn = kNode.children.Count;
                for (int j = 0; j < lenn; j++)
                {
                    XMLNode innerNode = kNode.children[j] as XMLNode;
                    ParseArtifactRevealValuesData(innerNode);
                }
            }
        }
        dataParsing = false;
        DataLoaded = true;
    }

    /// <summary>
    /// Returns -1 for an unknown name, which cannot be told apart from a setting whose value is -1.
    /// </summary>
    public float GetConfigValue(string name)
    {
        float val;
        if (!SettingsDictionary.TryGetValue(name, out val))
            val = -1;
        return val;
    }

	/// <summary>
	/// Returns the bundled TextAsset text for a known localization file name, or empty for any
	/// other name, unless the saved zip holds an entry with that name, whose UTF-8 text is returned
	/// instead. The zip is read only when onlyLocale is false and data is loaded; Awake sets
	/// onlyLocale to true.
	/// </summary>
	public string ExtractXMLFromZip(string fileId)
	{
        string xmlText = string.Empty;
        if (fileId.Equals(localizationsGenericFile))
        {
            xmlText = localizationsGeneric.text;
        }
        else if (fileId.Equals(localizationsNanookFile))
        {
            xmlText = localizationsNanook.text;
        }
        else if (fileId.Equals(localizationsSepronFile))
        {
            xmlText = localizationsSepron.text;
        }
        else if (fileId.Equals(localizationsEposFile))
        {
            xmlText = localizationsEpos.text;
        }
        if (onlyLocale || !DataLoaded)
        {
            Debug.LogWarning("onlyLocale or not loaded");
            return xmlText;
        }

		string zipFilePath = Path.Combine(Application.persistentDataPath, configurationZipFile);
		if(!File.Exists(zipFilePath))
		{
			Debug.Log ("@config - extract xml from zip - Configuration not found!");
			return xmlText;
		}
		using (ZipFile kZip = new ZipFile(zipFilePath, System.Text.Encoding.UTF8))
		{
			kZip.Password = configurationZipPwd;
			var e = kZip[fileId];
			if(e == null)
			{
				Debug.Log ("@config - Downloaded configuration INVALID!");
				return xmlText;
			}

			MemoryStream kStream = new MemoryStream();
			try
			{
				e.Extract(kStream);
				// GetBuffer returns the stream's whole internal array, which can be longer than
				// the written data, so decoding stops at Length.
				xmlText = Encoding.UTF8.GetString(kStream.GetBuffer(), 0, (int)kStream.Length);
				return xmlText;
			}
			finally
			{
				if (kStream != null)
					((System.IDisposable)kStream).Dispose();	
			}
		}
	}

    void Awake()
    {
        // The setter only stores the reference; no parse happens here.
        Instance = this;
        DontDestroyOnLoad(gameObject);
        SettingsDictionary = new Dictionary<string, float>();
        // Read only locations
        onlyLocale = true;
        downloadingZip = false;
        stopDownloading = false;
    }

    void Start()
	{
		// DataLoaded starts as onlyLocale, true after Awake, so Instance reads during these parses
		// skip the on-demand load.
		DataLoaded = onlyLocale;
        downloadingZip = false;
        stopDownloading = false;
        if (onlyLocale)
        {
            ParseConfigXML(configuration.text, false);
        }

        // Parsed last, this discards the worlds, in-app products, artifacts and reveal costs of
        // the first parse and overrides matching settings.
        ParseConfigXML(configurationWeb.text, false);
    }
}
