/*
 * Keeps parsed data tables in memory, keyed by table name, each a dictionary from item key to row
 * object. Typed lookups use the row class name as the table name. The static helpers go through
 * one instance fetched from ModelManager and cached until Destroy. Missing tables or keys are
 * logged and yield null or an empty list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Xml model the save all Xml data.
/// </summary>
public class XmlModel : Model {

    // All Xml data
    private Dictionary<string, Dictionary<string, System.Object>> mXmlData;

    /// <summary>
    /// Cache of the ModelManager instance used by the static helpers; Destroy clears it so the next
    /// call fetches again.
    /// </summary>
    private static XmlModel mInstance;

    public XmlModel() {
        mXmlData = new Dictionary<string, Dictionary<string, object>>();
    }

    /// <summary>
    /// Add Xml data from bin.
    /// </summary>
    /// <param name="name">Xml table name.</param>
    /// <param name="data">Xml data.</param>
    public void AddXml(string name, Dictionary<string, System.Object> data) {
        // A new name stores the given dictionary itself, while an existing name is merged row by
        // row, with incoming rows replacing equal keys. Example: stored {1:a} plus {1:b, 2:c}
        // becomes {1:b, 2:c}.
        if (!mXmlData.ContainsKey(name)) {
            mXmlData.Add(name, data);
        } else {
            foreach (KeyValuePair<string, System.Object> kv in data) {
                if (!mXmlData[name].ContainsKey(kv.Key)) {
                    mXmlData[name].Add(kv.Key, kv.Value);
                } else {
                    mXmlData[name][kv.Key] = kv.Value;
                }
            }
        }
    }

    /// <summary>
    /// Removes Xml data.
    /// </summary>
    /// <param name="name">Xml table name.</param>
    public void RemoveXml(string name) {
        if (mXmlData.ContainsKey(name)) {
            mXmlData.Remove(name);
        }
    }
    /// <summary>
    /// Get Xml data.
    /// </summary>
    /// <returns>A table data.</returns>
    /// <param name="name">Xml table name.</param>
    public Dictionary<string, System.Object> GetXml(string name) {
        if (mXmlData.ContainsKey(name)) {
            return mXmlData[name];
        }
        Logger.Log("Warning:" + name + ".xml is not found!");
        return null;
    }

    /// <summary>
    /// Get Xml item.
    /// </summary>
    /// <returns>This table item.</returns>
    /// <param name="key">item Key</param>
    /// <typeparam name="T">Xml model.</typeparam>
    public T GetXmlItem<T>(string key) {
        // The table name is the row type's class name, so GetXmlItem<XmlTitle>("5") reads table
        // XmlTitle, key "5".
        Type type = typeof(T);
        return (T)GetXmlItem(type.Name, key);
    }

    public T GetXmlItem<T>(int key)
    {
        // Integer keys are looked up by their decimal text, so 5 and "5" find the same row.
        return GetXmlItem<T>(key.ToString());
    }

    /// <summary>
    /// Get Xml item.
    /// </summary>
    /// <returns>This table item.</returns>
    /// <param name="name">Table name.</param>
    /// <param name="key">item Key</param>
    public System.Object GetXmlItem(string name, string key) {
        if (mXmlData.ContainsKey(name)) {
            if (mXmlData[name].ContainsKey(key)) {
                return mXmlData[name][key];
            }
        }
        // Reached both when the table is absent and when only the key is missing; the message is
        // the same in both cases.
        Logger.Log("Warning:" + name + ".xml is not found key '" + key + "'");
        return null;
    }

    public override void Destroy()
    {
        base.Destroy();
        mXmlData.Clear();
        mXmlData = null;
        // Resetting the cached instance makes later static calls ask ModelManager again rather
        // than reuse this emptied model.
        mInstance = null;
    }

    private static XmlModel GetInstance() {
        if (mInstance == null) {
            mInstance = ModelManager.GetModel<XmlModel>();
        }
        return mInstance;
    }

    public static System.Object Get(string name, string key) {
        return GetInstance().GetXmlItem(name, key);
    }

    public static System.Object Get(string name, int key) {
        return Get(name, key.ToString());
    }

    public static T Get<T>(string key) {
        return GetInstance().GetXmlItem<T>(key);
    }

    public static T Get<T>(int key) {
        return Get<T>(key.ToString());
    }

    /// <summary>
    /// Values come in dictionary enumeration order, not sorted by key; a missing table gives an
    /// empty list, not null.
    /// </summary>
    public static System.Collections.ArrayList GetAll(string name)
    {
        System.Collections.ArrayList list = new System.Collections.ArrayList();
        Dictionary<string, System.Object> data = GetInstance().GetXml(name);
        if (data != null)
        {
            foreach (KeyValuePair<string, System.Object> kv in data)
            {
                list.Add(kv.Value);
            }
        }
        return list;
    }


    public static List<T> GetAll<T>()
    {
        List<T> list = new List<T>();
        Type type = typeof(T);
        Dictionary<string, System.Object> data = GetInstance().GetXml(type.Name);
        if (data != null)
        {
            foreach (KeyValuePair<string, System.Object> kv in data)
            {
                // A stored row that is not a T throws InvalidCastException here.
                list.Add((T)kv.Value);
            }
        }
        return list;
    }

    public static string GetLanguage(string key)
    {
        // Returns the value field of the XmlLanguage row, or null when the key is missing.
        XmlLanguage data = GetInstance().GetXmlItem<XmlLanguage>(key);
        if (data == null)
        {
            return null;
        }
        return data.value;
    }

    public static void Clear()
    {
        // Unlike Destroy, this empties observers and tables but keeps the instance and its
        // dictionary, so tables can be added again afterwards.
        GetInstance().mOnceObservers.Clear();
        GetInstance().mObservers.Clear();
        GetInstance().mXmlData.Clear();
    }

}
