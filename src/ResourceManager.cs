/*
 * Loads assets from Resources folders by category. GetAssetPath prefixes each name with a folder
 * per ResourceType, and the load methods pass that path to Resources.Load, Resources.LoadAsync or
 * a sprite atlas. AsyncLoadBundleData is the handle a coroutine caller polls, because
 * AsyncLoadAsset reports its result there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Result slot for AsyncLoadAsset: IsFinished turns true only after retObj is written, and Reset
/// clears both for reuse.
/// </summary>
public class AsyncLoadBundleData
{
    public bool IsFinished;
    public Object retObj;
    
    public virtual void Reset()
    {
        IsFinished = false;
        retObj = null;
    }
}

public class AsyncUILoadBundleData : AsyncLoadBundleData
{
    public IUICommonCtrlBase ctrl;
    
    /// <summary>
    /// Also drops the controller reference, so a reused handle keeps no old ctrl.
    /// </summary>
    public override void Reset()
    {
        IsFinished = false;
        retObj = null;
        ctrl = null;
    }
}


public class ResourceManager : Singleton<ResourceManager>
{
    private const string Path_Root_Prefab     = "Prefab/";
    private const string Path_Root_Icon       = "Icon/";
    private const string Path_Root_Audio      = "Audio/";
    private const string Path_Root_Table      = "Table/";
    private const string Path_Root_SpriteAtlas= "SpriteAtlas/";

    public override void OnAwake()
    {

    }

    public override void OnStart()
    {

    }
    
    public void Init()
    {
    }
    
    public T LoadAsset<T>(ResourceType type, string assetName) where T : Object
    {
        return Resources.Load<T>(GetAssetPath(type, assetName));
    }
    
    /// <summary>
    /// Iterator for StartCoroutine: it yields once per frame until the request is done, then fills
    /// loaddata and yields the asset once more.
    /// </summary>
    public IEnumerator AsyncLoadAsset<T>(ResourceType type, string assetName, AsyncLoadBundleData loaddata) where T : Object
    {
        ResourceRequest request = Resources.LoadAsync<T>(GetAssetPath(type, assetName));
        
        while (!request.isDone)
            yield return null;
 
        // A missing asset still completes, with retObj null and IsFinished true.
        loaddata.retObj = request.asset;
        
        loaddata.IsFinished = true;
        
        yield return request.asset;
    }

    public Sprite LoadSprite(string iconName)
    {
        Texture2D texture = LoadAsset<Texture2D>(ResourceType.Icon, iconName);
        
        if (null != texture)
        {
            // Each call builds a new sprite over the whole texture, with a centred pivot and 100
            // pixels per unit.
            return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
        }

        return null;
    }
    
    public Sprite LoadSprite(string atlasName, string iconName)
    {
        SpriteAtlas atlas = LoadAsset<SpriteAtlas>(ResourceType.SpriteAtlas, atlasName);

        if (null != atlas)
        {
            return atlas.GetSprite(iconName);
        }
        
        return null;
    }
    
    /// <summary>
    /// 清理资源
    /// </summary>
    public void UnloadResource()
    {
        Resources.UnloadUnusedAssets(); 
    }

    /// <summary>
    /// 清理固定的资源内存
    /// </summary>
    /// <param name="obj"></param>
    public void UnloadResource(Object obj)
    {
        Resources.UnloadAsset(obj);
    }
    #region Private Methods

    private string GetAssetPath(ResourceType type, string assetName)
    {
        switch (type)
        {
            case ResourceType.Prefab:
                return Path_Root_Prefab + assetName;
            case ResourceType.Icon:
                return Path_Root_Icon + assetName;
            case ResourceType.Audio:
                return Path_Root_Audio + assetName;
            case ResourceType.Table:
                return Path_Root_Table + assetName;
            case ResourceType.SpriteAtlas:
                return Path_Root_SpriteAtlas + assetName;
            default:
                // An unknown type gives a null path.
                return null;
        }
    }

    #endregion
}
