using Config;
using DG.Tweening;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class User : Singleton<User> {
    const string Key_Music = "Key_Music";
    const string Key_Sound = "Key_Sound";
    const string Key_MaxLevel = "Key_MaxLevel";
    const string Key_EnergyCount = "Key_EnergyCount";
    const string key_EnableSound = "key_EnableSound";

    const string Key_RedPacketTargetClickCount = "RedPacketTargetClickCount";
    const string Key_RedPacketClickCount = "RedPacketClickCount";
    const string Key_RedPacketProgressFullCount = "RedPacketProgressFullCount";
    const string Key_RedPacketRewardGetFrequency = "RedPacketRewardGetFrequency";
    const string Key_TreeDownTime = "Key_TreeDownTime";//小树冷却时间
    private const string s_loginDate = "LoginDate";  // 最后一次登录日期

    public override void OnAwake() {

    }

    public override void OnStart() {
    }

    /// <summary>
    /// 清除存档
    /// </summary>
    public void ResetAll() {
        // restore data.
        MaxLevel = 1;
        EnergyCount = 10;
        RedPacketRewardGetFrequency = 0;
        RedPacketClickCount = 0;
        RedPacketTargetClickCount = 0;
        RedPacketRewardGetFrequency = 0;
    }

    //数据初始化
    public void InitData() {
        InitDataTime();
    }
    //初始化时间
    private void InitDataTime() {
        if(GetString(s_loginDate) == string.Empty) {
            LoginDate = System.DateTime.Now.Date;
        }
    }
    public int RedPacketRewardGetFrequency
    {
        set { SetInt(Key_RedPacketRewardGetFrequency, value); }
        get { return GetInt(Key_RedPacketRewardGetFrequency); }
    }

    public int RedPacketClickCount
    {
        set { SetInt(Key_RedPacketClickCount, value); }
        get { return GetInt(Key_RedPacketClickCount); }
    }

    public int RedPacketTargetClickCount
    {
        set { SetInt(Key_RedPacketTargetClickCount,value); }
        get { return GetInt(Key_RedPacketTargetClickCount); }
    }

    public int MaxLevel {
        set { SetInt(Key_MaxLevel, value); }
        get { return GetInt(Key_MaxLevel, 1); }
    }

    public int EnergyCount {
        set { SetInt(Key_EnergyCount, value); }
        get { return GetInt(Key_EnergyCount, 10); }
    }


    #region Audio
    public float Music {
        set { SetFloat(Key_Music, value); }
        get { return GetFloat(Key_Music); }
    }

    public float Sound {
        set { SetFloat(Key_Sound, value); }
        get { return GetFloat(Key_Sound); }
    }

    public bool EnableSound {
        set { SetInt(key_EnableSound, (value) ? 1 : 0); }
        get {
            if(GetInt(key_EnableSound) == 1 ) return true;
            return false;
        }
    }
    #endregion

    public int TreeDownTime {
        set { SetInt(Key_TreeDownTime, value); }
        get { return GetInt(Key_TreeDownTime); }
    }
    
    public void OnDestroy() {
    }

    #region key-value
    public string GetString(string key) {
        return PlayerPrefs.GetString(key);
    }

    public void SetString(string key, string value) {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }

    public float GetFloat(string key) {
        return PlayerPrefs.GetFloat(key);
    }

    public void SetFloat(string key, float value) {
        PlayerPrefs.SetFloat(key, value);
        PlayerPrefs.Save();
    }

    public int GetInt(string key) {
        return PlayerPrefs.GetInt(key, 0);
    }

    public int GetInt(string key, int def) {
        return PlayerPrefs.GetInt(key, def);
    }

    public void SetInt(string key, int value) {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }

    public bool HasKey(string key) {
        return PlayerPrefs.HasKey(key);
    }

    public void Save() {
        PlayerPrefs.Save();
    }

    public void DeleteAll() {
        PlayerPrefs.DeleteAll();
    }
    #endregion

    public DateTime LoginDate {
        set { SetString(s_loginDate,value.ToString(System.Globalization.CultureInfo.InvariantCulture)); } 
        get { return DateTime.Parse(GetString(s_loginDate), System.Globalization.CultureInfo.InvariantCulture); }
    }

    private float m_CheckInterval = 60f;
    float m_CheckTime = 0;
    //定时事件
    public void OnFixedUpdate() {
        if( m_CheckTime >= m_CheckInterval) {
            CheckNewDay();
            m_CheckTime = 0;
        }
        m_CheckTime += UnityEngine.Time.fixedDeltaTime;
    }

    public void CheckNewDay() {
        DateTime now = DateTime.Now;
        if ((now.Subtract(LoginDate).TotalHours >= 24)) {
            LoginDate = now.Date;
            OnNewDay();
        }
    }

    //需要每日刷新的功能都统一到这里
    private void OnNewDay() {
        ActivityOnNewDay();
    }

    //需要每日刷新的活动，都统一到这里
    private void ActivityOnNewDay() {
        HomeManager.Instance.OnNewDay();
    }

    /// <summary>
    /// 存放已经下载到本地TempData文件夹中的头像路径（FaceBook）。
    /// </summary>
    private static string m_picturePath = null;

    //头像缓存
    Dictionary<string, Sprite> m_headerCacheMap = new Dictionary<string, Sprite>();
    //Facebook头像地址
    public static string FBAvatarRootPath = Application.persistentDataPath + "/HeadIcon/";
    private string m_fileHeader = "file://";

    /// <summary>
    /// 获取头像
    /// </summary>
    public void TryGetUserHeaderSprite( string url, Action<Sprite> callback) {
        // 如果用户头像加载过，则直接调用返回
        if (m_headerCacheMap.TryGetValue(url, out var sprite)) {
            callback?.Invoke(sprite);
        } else {
            try {
                AppFacade.Instance.StartCoroutine(LoadSprite(url, callback));
            } catch {
                callback?.Invoke(null);
            }
        }
    }

    public bool HaveTargetPicture( string url ) {
        return HaveTargetPicture(url, out m_picturePath);
    }

    /// <summary>
    /// 匹配用户图片
    /// </summary>
    public bool HaveTargetPicture( string url , out string filePath) {
        Utils.StrBuilder.Clear();
        Utils.StrBuilder.Append(FBAvatarRootPath);
        Utils.StrBuilder.Append(url.GetHashCode());
        filePath = Utils.StrBuilder.ToString();
        return File.Exists(filePath);
    }
    private IEnumerator LoadSprite( string url , Action<Sprite> callBack) {
        string filePath;
        if (!HaveTargetPicture(url, out filePath)||string.IsNullOrEmpty(filePath) ) {
            callBack?.Invoke(null);
        } else {
            //用户头像本地路径
            Utils.StrBuilder.Clear();
            Utils.StrBuilder.Append(m_fileHeader);
            Utils.StrBuilder.Append(filePath);
            var path = Utils.StrBuilder.ToString();
            using (UnityWebRequest uwr = UnityWebRequest.Get(path)) {
                DownloadHandlerTexture textureHandler = new DownloadHandlerTexture();
                uwr.downloadHandler = textureHandler;
                yield return uwr.SendWebRequest();
                while (uwr.isDone == false)
                    yield return null;
                if (!uwr.isNetworkError) {
                    var sprite = Sprite.Create(textureHandler.texture, new Rect(0, 0, textureHandler.texture.width, textureHandler.texture.height), new Vector2(0.5f, 0.5f));
                    if (!m_headerCacheMap.ContainsKey(url))
                        m_headerCacheMap.Add(url, sprite);
                    callBack?.Invoke(sprite);
                    yield break;
                }
            }
            callBack?.Invoke(null);
            yield return null;
        }
    }

    /// <summary>
    /// 请求网页图片
    /// </summary>
    public void OnDownloadHeaderPicture(string url, Action<bool> callback) {
        try {
            if (string.IsNullOrEmpty(url) || !url.StartsWith("https", StringComparison.Ordinal)) {
                callback?.Invoke(false);
                return;
            }
            if (!Directory.Exists(FBAvatarRootPath)) {
                Directory.CreateDirectory(FBAvatarRootPath);
            }
            AppFacade.Instance.StartCoroutine(DownloadHeader(url , m_picturePath, callback));
        } catch (Exception e) {
            #if UNITY_EDITOR
            //下载不成功！
            UnityEngine.Debug.Log("Download FaceBook Header Fail " + url);
            UnityEngine.Debug.LogException(e);
            #endif
            callback?.Invoke(false);
        }
    }


    private IEnumerator DownloadHeader(string url,  string headerPath, Action<bool> callback) {
        using (UnityWebRequest request = new UnityWebRequest(url)) {
            DownloadHandlerTexture downloadHandler = new DownloadHandlerTexture(true);
            request.downloadHandler = downloadHandler;
            yield return request.SendWebRequest();
            if (!request.isNetworkError && request.responseCode == 200) {
                byte[] results = downloadHandler.data;
                try {
                    //将图片保存至本地
                    using (FileStream file = new FileStream(headerPath, FileMode.Create))
                    {
                        file.Write(results, 0, results.Length);
                        file.Flush(true);
                    }
                    callback?.Invoke(true);
                } catch (Exception) {
                    callback?.Invoke(false);
                }
            } else {
                callback?.Invoke(false);
            }
        }
        yield return null;
    }
}
