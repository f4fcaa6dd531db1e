/*
 * Keeps the save in memory as two dictionaries of JSON tokens: system data keyed by string, and
 * values keyed by the ID of an SQLIdHolder. Initialize runs once, either when called directly or
 * on first access through Data. It loads the file and then signals OnSystemDataLoad, whose
 * AsyncSubject replays that one signal to late subscribers. Every write marks the store dirty.
 * System data is saved at once unless apply is false, while values wait for
 * ApplyChangesToDatabase.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UniRx;
using UnityEngine;

/// <summary>
/// The save store: system data by key and values by ID asset, kept in one JSON file under
/// persistentDataPath. Changes not applied at once stay in memory until ApplyChangesToDatabase.
/// </summary>
public static class SaveHandler
{
    class SaveData
    {
        public Dictionary<string, JToken> System = new Dictionary<string, JToken>();
        public Dictionary<string, JToken> Values = new Dictionary<string, JToken>();
    }

    /// <summary>
    /// No type names are written, and date-like strings stay strings, so they read back exactly as
    /// stored.
    /// </summary>
    static readonly JsonSerializerSettings settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None, DateParseHandling = DateParseHandling.None };
    static readonly JsonSerializer serializer = JsonSerializer.Create(settings);
    static readonly AsyncSubject<Unit> onSystemDataLoad = new AsyncSubject<Unit>();
    static SaveData data;
    static bool dirty;

    public static IObservable<Unit> OnSystemDataLoad
    {
        get { return onSystemDataLoad.AsObservable(); }
    }

    static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, "save.json"); }
    }

    public static void Initialize()
    {
        if (data != null)
            return;
        data = new SaveData();
        try
        {
            // A missing file or a file holding JSON null leaves an empty store. A malformed file
            // is logged and the empty store is kept, and the next save writes over the file.
            if (File.Exists(FilePath))
                data = JsonConvert.DeserializeObject<SaveData>(File.ReadAllText(FilePath), settings) ?? new SaveData();
        }
        catch (Exception e)
        {
            Debug.LogError("Fail to load save data: " + e.Message);
        }
        onSystemDataLoad.OnNext(Unit.Default);
        onSystemDataLoad.OnCompleted();
    }

    public static T GetSystemData<T>(string key, T defaultValue = default)
    {
        return Read(Data.System, key, defaultValue);
    }

    public static void SetSystemData<T>(string key, T value, bool apply = true)
    {
        Write(Data.System, key, value, apply);
    }

    public static T GetValue<T>(SQLIdHolder id, T defaultValue)
    {
        return id ? Read(Data.Values, id.ID, defaultValue) : defaultValue;
    }

    public static void SetValue<T>(SQLIdHolder id, T value)
    {
        if (id)
            Write(Data.Values, id.ID, value, false);
    }

    public static void ApplyChangesToDatabase()
    {
        // dirty is cleared before the write, so after a failed write the changes are written again
        // only once another change marks the store.
        if (!dirty)
            return;
        dirty = false;
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            // Writing to a temporary file and moving it over the old one leaves the previous save
            // whole if the write fails partway.
            File.WriteAllText(FilePath + ".tmp", JsonConvert.SerializeObject(Data, settings));
            File.Move(FilePath + ".tmp", FilePath, true);
        }
        catch (Exception e)
        {
            Debug.LogError("Fail to write save data: " + e.Message);
        }
    }

    static SaveData Data
    {
        get
        {
            if (data == null)
                Initialize();
            return data;
        }
    }

    static T Read<T>(Dictionary<string, JToken> store, string key, T defaultValue)
    {
        if (key == null || !store.TryGetValue(key, out var token) || token == null || token.Type == JTokenType.Null)
            return defaultValue;
        try
        {
            // A token of the wrong shape, such as the text "abc" read as int, throws here and
            // gives the default.
            return token.ToObject<T>(serializer);
        }
        catch (Exception)
        {
            return defaultValue;
        }
    }

    static void Write<T>(Dictionary<string, JToken> store, string key, T value, bool apply)
    {
        if (key == null)
            return;
        store[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value, serializer);
        dirty = true;
        if (apply)
            ApplyChangesToDatabase();
    }
}
