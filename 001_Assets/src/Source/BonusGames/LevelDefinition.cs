using System.Collections.Generic;
using UnityEngine;

// A downloadable level from the bundle config: its asset bundles and the bundle holding its scene, named like the level.
// Downloading goes through AssetBundleManager's CacheLevel and LoadLevel.
public class LevelDefinition
{
    public string name;
    public string displayName;
    public string category;
    public BundleDefinition sceneBundleDef;
    public List<BundleDefinition> bundleDefs;

    private bool _downloading = false;
    private bool _cacheChecked = false;
    private bool _allCached = false;

    // The bundle (in download order) the last progress report was for, and its progress.
    private int _progressBundle = -1;
    private float _bundleProgress = 0.0f;

    public bool downloading
    {
        get { return _downloading; }
    }

    public bool AllBundlesCached
    {
        get
        {
            if (!_cacheChecked)
            {
                _allCached = FirstUncachedBundle() < 0;
                _cacheChecked = true;
            }
            return _allCached;
        }
    }

    // The config was fetched again: the bundles' versions may have changed.
    public void MarkDirty()
    {
        _cacheChecked = false;
    }

    public float GetProgress()
    {
        List<BundleDefinition> bundles = BundlesInDownloadOrder();
        int current = FirstUncachedBundle();
        if (current < 0)
        {
            return 1.0f;
        }

        int cached = 0;
        foreach (BundleDefinition bundle in bundles)
        {
            if (Caching.IsVersionCached(bundle.URL, bundle.Version))
            {
                cached++;
            }
        }
        float partial = current == _progressBundle ? _bundleProgress : 0.0f;
        return Mathf.Clamp01((cached + partial) / bundles.Count);
    }

    public void CacheSlot()
    {
        if (_downloading)
        {
            return;
        }

        StartDownload();
        this.CacheLevel(OnDownloadProgress, OnDownloadDone);
    }

    // Loads the level's bundles and then its scene.
    public void LoadScene()
    {
        if (_downloading)
        {
            return;
        }

        StartDownload();
        this.LoadLevel(() =>
        {
            OnDownloadDone();
            if (AllBundlesCached)
            {
                PersistentObjects.LoadLevel(name);
            }
        });
    }

    private void StartDownload()
    {
        _downloading = true;
        _progressBundle = -1;
        _bundleProgress = 0.0f;
    }

    private void OnDownloadProgress(float progress)
    {
        _progressBundle = FirstUncachedBundle();
        _bundleProgress = progress;
    }

    private void OnDownloadDone()
    {
        _cacheChecked = false;
        // A failed download's error dialog is up (unless the download was cancelled): no other try till it is answered.
        _downloading = !AllBundlesCached && !AssetBundleManager.ShouldCancel;
    }

    // The download-error dialog's answer.
    public void OnDownloadErrorAnswered()
    {
        _downloading = false;
    }

    private List<BundleDefinition> BundlesInDownloadOrder()
    {
        List<BundleDefinition> bundles = new List<BundleDefinition>();
        if (bundleDefs != null)
        {
            bundles.AddRange(bundleDefs);
        }
        if (sceneBundleDef != null)
        {
            bundles.Add(sceneBundleDef);
        }
        return bundles;
    }

    private int FirstUncachedBundle()
    {
        List<BundleDefinition> bundles = BundlesInDownloadOrder();
        for (int i = 0; i < bundles.Count; i++)
        {
            if (!Caching.IsVersionCached(bundles[i].URL, bundles[i].Version))
            {
                return i;
            }
        }
        return -1;
    }
}
