/*
 * Serves player portraits to UITextures from one PortraitCache per image size. Awake builds caches
 * from cacheDefinitions, and LoadPortrait creates any missing size with the default limits. Start
 * must resolve the base URL from WebFileManager before any download, and it subscribes to settings
 * updates. LoadPortrait is a coroutine: it returns the default texture when portraits are switched
 * off, returns a cached texture on a hit, and otherwise downloads the image while the UITexture is
 * hidden. Turning ShowPortraits on or off, or disabling the component, flushes every cache and
 * destroys downloaded textures.
 */
using UnityEngine;
using System.Collections;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.UI;
using TheInfiniteBlack.Library.Client;
using System.Collections.Generic;
using AdvancedInspector;

[AdvancedInspector]
public class PortraitManager : PreInstantiatedSingleton<PortraitManager>
{
    /// <summary>
    /// Key looked up in WebFileManager.definedUriLocations to obtain the portrait URL format.
    /// </summary>
    private const string uriKey = "portraitResources";

    /// <summary>
    /// Keyed by image size in pixels; each size has its own limit and expiry.
    /// </summary>
    private readonly Dictionary<int, PortraitCache> _portraitCache = new Dictionary<int, PortraitCache>();
    private string _baseUrl;
    /// <summary>
    /// Last seen ShowPortraits value, so that settings events that leave it unchanged do not flush
    /// the caches.
    /// </summary>
    private bool _prevPortraitOption;

    /// <summary>
    /// The default maximum number of cached portraits (per size).
    /// </summary>
    [Inspect(0)]
    public int defaultMaxCacheSize = 5;


    /// <summary>
    /// The default time in seconds that a portrait stays cached.
    /// </summary>
    [Inspect(1)]
    public float defaultCacheExpireTime;

    [Inspect(10)]
    public PortraitCacheInfo[] cacheDefinitions;


    [Inspect(100)]
    void DumpCacheContents()
    {
        // Logs the contents of every cache.
        foreach(var cacheKey in _portraitCache.Keys)
        {
            _portraitCache[cacheKey].DumpContents();
        }
    }

    public IEnumerator LoadPortrait(string playerName, int size, UITexture portrait)
    {
        if (!_portraitCache.ContainsKey(size))
        {
            // Caches created here have a null default texture, so with portraits off, or after a
            // failed download, the UITexture gets no texture.
            PortraitCacheInfo cacheInfo = new PortraitCacheInfo()
            {
                cacheExpireTime = this.defaultCacheExpireTime,
                imageSize = size,
                maxCacheSize = this.defaultMaxCacheSize,
                defaultTexture = null
            };
            _portraitCache.Add(size, PortraitCache.Build(cacheInfo));
        }

        var cache = _portraitCache[size];

        if (!TibProxy.accountManager.systemSettings.ShowPortraits)
        {
            portrait.mainTexture = cache.defaultTexture;
            yield break;
        }

        // Get the portrait out of the cache if it exists
        PortraitCacheEntry portraitEntry;
        if (cache.TryGetPortrait(playerName, out portraitEntry) && portraitEntry.expireTime > RealTime.time)
        {
            portrait.mainTexture = portraitEntry.texture;
            yield break;
        }

        // The size fills placeholder 0 of the format and the player name fills placeholder 1.
        string url = string.Format(_baseUrl, size, playerName);
        
        WWW www = new WWW(url);

        // Hidden while the download is pending and shown again at the end, whether the download
        // succeeded or failed.
        portrait.gameObject.SetActive(false);

        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            this.LogW("Error loading portrait: " + www.error);

            // Failed to read the image, if the object isn't already preset, put default in
            if (portraitEntry == null)
            {
                // On an error with an existing entry, the entry keeps its current texture, because
                // the texture below is null.
                portraitEntry = cache.AddDefault(playerName);
            }
        }

        // Each read of www.texture makes a new texture, so it is read once, and not after an
        // error, whose texture is only a placeholder.
        var texture = string.IsNullOrEmpty(www.error) ? www.texture : null;
        www.Dispose();

        // Create new image if we don't already have it in the cache
        if (portraitEntry == null)
        {
            if (null == texture) 
            {
                portraitEntry = cache.AddDefault(playerName);
            }
            else
            {
                portraitEntry = cache.Add(playerName, texture);
            }
        }
        // Otherwise just update the texture
        else if (null != texture)
        {
            // A successful download replaces the old texture, which is destroyed unless it is the
            // default.
            cache.UpdatePortrait(portraitEntry, texture);
        }

        portrait.mainTexture = portraitEntry.texture;
        portrait.gameObject.SetActive(true);
    }

    protected override void Awake()
    {
        base.Awake();

        // Two definitions with the same imageSize make Dictionary.Add throw.
        for (int i=0; i < cacheDefinitions.Length; i++)
        {
            var cache = PortraitCache.Build(cacheDefinitions[i]);
            _portraitCache.Add(cacheDefinitions[i].imageSize, cache);
        }
    }

    void Start()
    {
        if (!WebFileManager.Instance.definedUriLocations.TryGetValue(uriKey, out _baseUrl))
        {
            // Without this URL, LoadPortrait cannot build a download address, so the error is
            // logged and rethrown.
            var ex = new KeyNotFoundException("Could not find base portrait URI in WebFileManager");
            this.LogE(ex);
            throw ex;
        }

        _prevPortraitOption = TibProxy.accountManager.systemSettings.ShowPortraits;
        // Removing the handler before adding it keeps at most one registration of it.
        TibProxy.accountManager.onSettingsUpdatedEvent -= AccountManager_onSettingsUpdatedEvent;
        TibProxy.accountManager.onSettingsUpdatedEvent += AccountManager_onSettingsUpdatedEvent;
    }

    void OnDisable()
    {
        // Frees every cached texture whenever the manager is disabled.
        Flush();
    }

    private void Flush()
    {
        foreach(var cacheKey in _portraitCache.Keys)
        {
            _portraitCache[cacheKey].Flush();
        }
    }

    private void AccountManager_onSettingsUpdatedEvent(object sender, SettingsUpdatedEventEventArgs e)
    {
        // Only a real change of ShowPortraits flushes, so textures loaded under the old setting
        // are not reused.
        if (_prevPortraitOption == TibProxy.accountManager.systemSettings.ShowPortraits)
        {
            return;
        }

        _prevPortraitOption = TibProxy.accountManager.systemSettings.ShowPortraits;
        Flush();
    }
}
