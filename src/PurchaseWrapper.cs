/*
 * Holds the store-independent part of in-app purchasing. Subclasses fill a product-to-identifier
 * table and a product-to-price table and implement buying, checking and restoring, while this
 * class raises the success and failure events, reports revenue on every success and looks prices
 * up. Construction fixes the order: default prices, then identifiers, then the subclass's price
 * restore, which may read the identifiers. A one-time purchase restore is guarded by a PlayerPrefs
 * flag. Prices can also be fetched as XML on the parent MonoBehaviour's coroutine, cached in
 * PlayerPrefs per product and then copied into Prices.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;

public abstract class PurchaseWrapper
{
    #region Fields

    /// <summary>
    /// The price-fetch coroutine runs on this MonoBehaviour, because a plain class cannot start
    /// coroutines itself.
    /// </summary>
    private readonly MonoBehaviour _parent;
    protected readonly Dictionary<StoreProducts, float> Prices = new Dictionary<StoreProducts, float>();
    protected readonly Dictionary<StoreProducts, string> ProductIdentifiers = new Dictionary<StoreProducts, string>();
    protected static readonly string RestorationLink = "http://prices.example/MainHandler.ashx?act=15&game_platform_id=7";
    protected static readonly string RestorePurchasesKey = "MotherfuckingPterodactyl_PurchasesRestored";
    #endregion

    #region Events

    public event Action<string> PurchaseFailed;

    public event Action<StoreProducts> PurchaseSucceeded;

    #endregion

    public PurchaseWrapper(MonoBehaviour parent)
    {
        AnyPurchaseInProcess = false;
        _parent = parent;
        // Revenue is sent on each success with the current price, and indexing ProductIdentifiers
        // throws if the product has no identifier.
        PurchaseSucceeded += product => GlobalStats.SendRevenue(GetCostForProduct(product), ProductIdentifiers[product]);
        // These virtual calls run before any subclass constructor body, and RestorePrices comes
        // last because StoreKit subclasses send the identifier list to the store.
        SetDefaultPrices();
        SetIdentifiers();
        RestorePrices();
    }
    public abstract bool CanMakePayments { get; }
    public abstract bool NeedEtceteraNotifications { get; }
    public bool AnyPurchaseInProcess
    {
        get;
        protected set;
    }

    public void RestorePurchases()
    {
        // This runs at most once per saved PlayerPrefs, because the flag is set before the restore
        // starts, so a failed or dismissed restore is not tried again.
        if (PlayerPrefs.GetInt(RestorePurchasesKey, 0) == 0)
        {
            PlayerPrefs.SetInt(RestorePurchasesKey, 1);
            if (Const.DebugPurchased)
            {
                PlayerPrefs.SetInt(StoreProducts.AllPlanets.ToString(), 1);
            }
            else
            {
                // A stored "purchased" value of "true" unlocks AllPlanets without asking the
                // store; otherwise the subclass restore runs.
                if (PlayerPrefs.GetString("purchased", string.Empty) == "true")
                    PlayerPrefs.SetInt(StoreProducts.AllPlanets.ToString(), 1);
                else
                    ConcreteRestorePurchases();

            }
        }
    }

    public abstract void PurchaseProduct(StoreProducts product);

    public abstract bool CheckProductPurchased(StoreProducts product);

    protected void RestorePricesOverService()
    {
        _parent.StartCoroutine(RestorePricesCoroutine());
    }

    private IEnumerator RestorePricesCoroutine()
    {
        // Yielding the WWW object suspends the coroutine until the download ends, and on an empty
        // reply SetPrices still applies costs cached by earlier runs.
        using (var www = new WWW(RestorationLink))
        {
            yield return www;
            var xml = www.text;
            if (!string.IsNullOrEmpty(xml))
            {
                ParseXML(xml);
            }
            SetPrices();
        }
    }

    private void ParseXML(string text)
    {
       var parser = new XMLParser<XmlProductsInfo>(text);
        var infos = parser.Parse();
        foreach (var xmlProductInfo in infos.costs)
        {
            var info = xmlProductInfo;
            // Ids are matched ignoring case and outer spaces; with no match FirstOrDefault returns
            // a pair whose Value is null, so unknown ids are skipped.
            var pair = ProductIdentifiers.FirstOrDefault(x => x.Value.ToLower().Trim() == info.id.ToLower().Trim());
            if (!string.IsNullOrEmpty(pair.Value))
            {
                // Costs are cached in PlayerPrefs, not in Prices, so a later run without a reply
                // still has them.
                PlayerPrefs.SetFloat(GetCostKeyForProduct(pair.Key), info.cost);
            }            
        }
    }

    private void SetPrices()
    {
        // Every enum value gets a price, mapped or not, and a product with no cached cost becomes
        // 0, replacing its default. For example, if only ProductCost_Donate0 holds 0.99, Donate0
        // becomes 0.99 and all others 0.
        foreach (StoreProducts value in Enum.GetValues(typeof(StoreProducts)))
        {
                var key = GetCostKeyForProduct(value);
                var cost = 0F;
                if (PlayerPrefs.HasKey(key))
                {
                    cost = PlayerPrefs.GetFloat(key);
                }
                if (Prices.ContainsKey(value))
                    Prices[value] = cost;
                else
                    Prices.Add(value, cost);
        }
    }

    public float GetCostForProduct(StoreProducts product)
    {
        // An unknown product costs 0 instead of throwing.
        if (Prices.ContainsKey(product)) return Prices[product];
        return 0F;
    }

    public bool IsAnyProductPurchased()
    {
        // Only products that have an identifier are checked, and the loop stops at the first
        // purchased one.
        foreach (var purchase in ProductIdentifiers.Keys)
        {
            if (CheckProductPurchased(purchase)) return true;
        }
        return false;
    }
    protected string GetCostKeyForProduct(StoreProducts product)
    {
        // For example, StoreProducts.Donate0 gives "ProductCost_Donate0".
        return string.Format("ProductCost_{0}", product);
    }

    protected void RaisePurchaseFailedEvent(string error)
    {
        if(PurchaseFailed != null)
            PurchaseFailed(error);
    }

    protected void RaisePurchaseSucceededEvent(StoreProducts product)
    {
        if (PurchaseSucceeded != null)
        {
            PurchaseSucceeded(product);
        }
    }

    /// <summary>
    /// The expected reply has a response root holding result and a costs list of product elements,
    /// each with an id and a cost.
    /// </summary>
    [XmlRoot("response")]
    public class XmlProductsInfo
    {
        [XmlElement("result")]
        public int result;

        [XmlArray("costs")]
        [XmlArrayItem(typeof(XmlProductInfo))]
        public XmlProductInfo[] costs;
    }

    [XmlType("product")]
    public class XmlProductInfo
    {
        [XmlElement("id")]
        public string id;

        [XmlElement("cost")]
        public float cost;
    }

    protected sealed class XMLParser<T>
    {
        private readonly XmlSerializer _serializer;
        private readonly StringReader _stringReader;
        private readonly XmlTextReader _xmlReader;

        public XMLParser(string xml)
        {
            _serializer = new XmlSerializer(typeof(T));
            _stringReader = new StringReader(xml);
            _xmlReader = new XmlTextReader(_stringReader);
            // A null resolver keeps the reader from fetching external DTDs or entities named in
            // the reply.
            _xmlReader.XmlResolver = null;
        }

        public T Parse()
        {
            // Parse closes both readers, so each parser instance can parse only once.
            var parsed = (T)_serializer.Deserialize(_xmlReader);

            _xmlReader.Close();
            _stringReader.Close();

            return parsed;
        }
    }


    protected abstract void RestorePrices();

    protected abstract void SetIdentifiers();

    protected abstract void SetDefaultPrices();

    protected abstract void ConcreteRestorePurchases();

}
