/*
 * Loads the localized string table and font prefabs for the chosen language and creates pooled
 * text components from them. Awake reads the saved language, registers it to be saved again,
 * parses the language's XML resource into a static id-to-text map and picks the small and big font
 * prefabs. Every static lookup needs Awake to have run first. Get tolerates a missing id, while
 * Create with an id does not.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using UnityEngine;

[System.Serializable]
public class LangFonts
{
    public Lang Language;
    public GameObject SmallStringPrefab;
    public GameObject BigFontPrefab;
}

public class Strings : MonoBehaviour
{
	/// <summary>
	/// {0} takes the Lang value's name; for example, Lang.EN loads the resource GameText-EN.
	/// </summary>
	private const string GameTextFileName = "GameText-{0}";
    public static readonly string NewLineSymbol = "\n";
    public static readonly string ParagraphSeparator = string.Format("{0} {0}", NewLineSymbol);

    [SerializeField]
    private List<LangFonts> _availableLanguages = new List<LangFonts>();

	private static Dictionary<int, string> _stringList;

    private static GameObject _smallStringPrefab = null;
    private static GameObject _bigStringPrefab = null;

	public static Lang Language = Lang.EN;

	void Awake () 
	{
        if (Persist.HasKey(SavedParam.Lang))
        {
            Language = (Lang)System.Enum.Parse(typeof(Lang), Persist.GetValue<string>(SavedParam.Lang));
        }
        // The language is written back on every save, so a changed Language persists.
        EventManager.onBeforeSave += () => Persist.SetValue(SavedParam.Lang, Language.ToString());

		_stringList = new Dictionary<int, string>();
		
		// Load game text
        var xmlFile = (TextAsset)Resources.Load(string.Format(GameTextFileName, Language), typeof(TextAsset));
		var doc = new XmlDocument();
		doc.LoadXml(xmlFile.ToString ());
		var stringNodes = doc.SelectNodes("//root/string");
		
		if (stringNodes != null) foreach (XmlNode node in stringNodes) {
			// Each string node needs an integer id attribute, and a duplicate id throws from
			// Dictionary.Add. The literal two-character sequence backslash-n becomes a real
			// newline.
			if (node.Attributes != null)
				_stringList.Add(int.Parse(node.Attributes["id"].Value), (node.InnerText).Replace("\\n", NewLineSymbol));
		}

	    // This falls back to the first configured entry when the language has no fonts, and First
	    // throws if the list is empty.
	    var langFonts = _availableLanguages.FirstOrDefault(x => x.Language == Language)
	                    ?? _availableLanguages.First();
	    _smallStringPrefab = langFonts.SmallStringPrefab;
	    _bigStringPrefab = langFonts.BigFontPrefab;

	}

    private static ToolkitTextComponent GetTextFromPool(FontType type, Transform parent)
    {
        // Any font type other than Small uses the big prefab.
        var component = type == FontType.Small ? ObjectPool.Get(_smallStringPrefab) : ObjectPool.Get(_bigStringPrefab);
        component.WakeUp(parent);
        return component.myGameObject.GetComponent<ToolkitTextComponent>();
    }

    public static ToolkitTextComponent Create(string str, Transform anchor, Vector3 anchorOffset, HorizontalAlign horizontalAlign, VerticalAlign verticalAlign, FontType fontType, float scale, params object[] textParams)
    {
        var component = GetTextFromPool(fontType, anchor);
        component.SetTextProperties(str, anchor, anchorOffset, horizontalAlign, verticalAlign, scale, textParams);
        return component;
    }

    public static ToolkitTextComponent Create(int StrID, Transform anchor, Vector3 anchorOffset, HorizontalAlign horizontalAlign, VerticalAlign verticalAlign, FontType fontType, float scale, params object[] textParams)
    {
        // An unknown id throws KeyNotFoundException here, unlike Get.
        string stringContent = _stringList[StrID];
        var component = GetTextFromPool(fontType, anchor);
        component.SetTextProperties(stringContent, anchor, anchorOffset, horizontalAlign, verticalAlign, scale, textParams);
        return component;
    }
	
	public static string Get(int StrID) 
	{
	    string value;
        if (_stringList.TryGetValue(StrID, out value))
            return value;
		
		Debug.LogError("StringId " + StrID.ToString(CultureInfo.InvariantCulture) + " not found");
	    // For example, a missing id 42 logs an error and returns "*42*", so the gap shows on
	    // screen.
	    return "*" + StrID.ToString(CultureInfo.InvariantCulture) + "*";
	}

    public static int GetLineHeight()
    {
        return 18;
    }
}
