/*
 * Loads game settings from XML in two independent ways. initialize deserializes either the bundled
 * FileSystemSettings resource or a downloaded copy into the static settings object, then raises
 * onSettingsLoaded and sets Initialized. Separately, Get, GetString and tryGet lazily load the
 * same resource into an XmlDocument and answer XPath queries. Get and tryGet store numeric results
 * in a shared cache keyed by path, so repeated lookups skip the XML search.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using System.Linq;

/// <summary>
/// Público en general class that handles all querying para the xml settings file.
/// </summary>
public class GameSettings
{
    static public EventHandler OnPathNotFound;

    static private XmlDocument doc;
    static private XmlNode root;
    static private Dictionary<string, float> cache;
    /// <summary>
    /// Sentinel that tryGet caches for a path with no node, so later calls still report the miss; a
    /// setting whose real value is float.MaxValue also reads as missing.
    /// </summary>
    static float notFoundValue = float.MaxValue;
    
    public static XmlFileSystemSettings settings;
    public static bool Initialized;

    public static void initialize( MonoBehaviour coroutineHost )
    {
        // Does nothing once settings holds a parsed object.
        if (settings == null)
        {
            if (!Const.DownloadXmlSettings)
            {
                var fileSystemSettingsText = Resources.Load("FileSystemSettings", typeof(TextAsset)) as TextAsset;
                if (fileSystemSettingsText == null)
                {
                    // A missing resource leaves settings null and Initialized false, and no event
                    // is raised.
                    return;
                }

                ParseXml(fileSystemSettingsText.ToString());
            }
            else
            {
                // The download runs as a coroutine on the given host, so settings stays null until
                // it finishes; callers must wait for onSettingsLoaded or Initialized.
                coroutineHost.StartCoroutine(DownloadXml());
            }
        }
    }

    private static IEnumerator DownloadXml()
    {
        using (var www = new WWW("http://settings-host.example/TotalDefense/DownloadResource?filename=FileSystemSettings"))
        {
            // Suspends the coroutine until the request completes.
            yield return www;
            if (www.error != null)
            {
                throw new FuckingException();
            }
            string result = www.text;
            if (!string.IsNullOrEmpty(result))
            {
                ParseXml(result);
            }
            else
            {
                throw new FuckingException();
            }
        }
    }

    private static void ParseXml(string xmlString)
    {
        var serializer = new XmlSerializer(typeof (XmlFileSystemSettings));
        var sr = new StringReader(xmlString);
        var xmlTextReader = new XmlTextReader(sr);
        // With no resolver, external entities referenced by the text are not fetched during
        // deserialization.
        xmlTextReader.XmlResolver = null;
        settings = (XmlFileSystemSettings)serializer.Deserialize(xmlTextReader);
        xmlTextReader.Close();
        sr.Close();

        if (settings != null)
        {
            // settings.parse is called before the event is raised, so listeners see the object
            // after parse has run.
            settings.parse();
            if (EventManager.onSettingsLoaded != null)
            {
                EventManager.onSettingsLoaded();
            }
        }
        // Set even when deserialization gives null, so Initialized means a parse attempt finished,
        // not that settings exists.
        Initialized = true;
    }

    /// <summary>
    /// Called lazily by the getters on first use; it is separate from initialize and builds its own
    /// DOM and an empty cache.
    /// </summary>
    static private void init()
    {
        TextAsset settingsText = Resources.Load("FileSystemSettings") as TextAsset;
        doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.LoadXml(settingsText.text);
        root = doc.DocumentElement;
        cache = new Dictionary<string, float>();
    }
    static public float Get( string xpath )
    {
        if (xpath == null) { return 0.0f; }
        if (doc == null) { init(); }

        float returnVal = 0.0f;

        // In debug builds, paths containing //root/ are answered with 0 before any lookup.
        if ( Debug.isDebugBuild  ) {
            if (xpath.Contains("//root/"))
            {
                return 0.0f; 
            }
        }

        // Example: speed becomes descendant::speed, searched below root; the prefixed string is
        // also the cache key, distinct from the unprefixed keys tryGet puts in the same cache.
        xpath = "descendant::" + xpath;

        // We get from an OK structure to a much betterq one here with some structure and caching. 
        // Speeds the process up.
        if (cache.TryGetValue(xpath, out returnVal))
        {
            return returnVal;
        }
        XmlNode node = root.SelectSingleNode(xpath);
        if (node != null)
        {
            returnVal = GetValue(node.InnerText);
        }

        // A missing node is cached as 0, so later calls return 0 without searching again.
        cache.Add(xpath, returnVal);
        GC.Collect(0);
        return returnVal;
    }

    public static string GetString(string xpath)
    {
        if (xpath == null)
        {
            return string.Empty;
        }
        if (doc == null)
        {
            init();
        }

        string result = string.Empty;

        if (Debug.isDebugBuild)
        {
            if (xpath.Contains("//root/"))
            {
                return string.Empty;
            }
        }

        xpath = "descendant::" + xpath;

        // Unlike Get, string results are not cached, so every call searches the document.
        XmlNode node = root.SelectSingleNode(xpath);
        if (node != null)
        {
            result = node.InnerText;
        }

        GC.Collect(0);
        return result;
    }

    private static float GetValue(string nodeInnerText)
    {
        // Example: .5 becomes 0.5 before parsing.
        if (nodeInnerText.StartsWith("."))
        {
            nodeInnerText = "0" + nodeInnerText;
        }

        // The settings write a dot as the decimal separator, whatever the device locale.
        return 1.0f * float.Parse(nodeInnerText, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Attempts to get value for the given Node 
    /// </summary>
    /// <param name="xpath"> Example: 'filesystem_settings/enemiesPerWave'</param>
    /// <returns>false if no value found or error in attempting to retrieve.</returns>
    public static bool tryGet( string xpath, out float number )
    {
        // Unlike Get, the path is used as given, without the descendant:: prefix or the debug
        // //root/ check, and is searched from the document element.
        if (xpath == null) { Debug.LogError("Request path is null"); number = 0f; return false; }
        if (doc == null) { init(); }

        float returnVal = 0.0f;
        if ( !cache.TryGetValue(xpath, out returnVal)) {

            XmlNode node = doc.DocumentElement.SelectSingleNode(xpath);
            if (node == null)
            {
                returnVal = notFoundValue;
            } else {
                returnVal = GetValue(node.InnerText);
            }
            // Misses are cached as notFoundValue so the false result repeats without another
            // search.
            cache.Add(xpath, returnVal);
            GC.Collect();
        }

        if ( returnVal != notFoundValue )
        {
            number = returnVal;
            return true;
        }

        number = 0;
        return false;
    }
}

public class FuckingException : Exception
{
}
