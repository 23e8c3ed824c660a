/*
 * Acts as the application-wide hub that the launcher drives. Awake initialises user data,
 * resources and the managers, and subscribes to the table-load event. OnStart(GameObject, Launch)
 * wires up tweening, UI, sessions and audio. When the game tables finish loading, the home UI
 * opens, the state becomes HOME and a coin-position request is sent, whose reply lands in
 * OnReceived. Per-frame work enters through OnFixedUpdate, and coroutines run on the stored Launch
 * behaviour.
 */
using UnityEngine;
using System.Collections;

public class AppFacade : Singleton<AppFacade>
{
    private ENState m_curStateType;

    public Launch MainEntry { get; set; }

    //这个Canvas是获取安卓宿主的
    public int TopOffset { get; private set; }

    public ENState CurStateType
    {
        get
        {
            return this.m_curStateType;
        }
        set
        {
            this.m_curStateType = value;
        }
    }

    /// <summary>
    /// World position of the coin icon; it stays zero until OnReceived stores a RequestCoinPos
    /// reply.
    /// </summary>
    private Vector3 m_CoinPos = Vector3.zero;


    public override void OnAwake()
    {

    }

    //在Luanch一过来就会执行的东西.
    public void Awake()
    {
        Singleton<User>.Instance.InitData();
        Singleton<ResourceManager>.Instance.Init();
        UIManager uIManager = UIManager.Instance;
        SessionRegister sessionRegister = SessionRegister.Instance;
        AudiosManager audioMag = new AudiosManager();

        HomeManager homeManager = HomeManager.Instance;

        // OnGameTableLoadFinish runs only if this subscription exists before the event is raised,
        // so Awake must come before table loading finishes.
        EventDispatcher.AddListener("GameTableLoadFinish", OnGameTableLoadFinish);
    }

    /// <summary>
    /// ASYNC
    /// </summary>
    public override void OnStart()
    {
    }

    //在进unity的时候的调用方法
    public void OnStart(GameObject mainobj, Launch main)
    {
        if (main.OpenGM)
        {
            GameObject.Instantiate(Singleton<ResourceManager>.Instance.LoadAsset<GameObject>(ResourceType.Prefab, "Reporter"));
        }

        LeanTween.init(200);

        MainEntry = main;

        UIManager.Instance.OnStart();
        SessionRegister.Instance.OnStart();
        // AudioRoot may be missing, but if present it needs Music and Sound children, and Sound
        // needs at least two AudioSources for indices 0 and 1.
        Transform audioRoot = mainobj.transform.Find("AudioRoot");
        if (null != audioRoot)
        {
            AudioSource[] sound_audioSource = audioRoot.transform.Find("Sound").GetComponents<AudioSource>();
            AudiosManager.Instance.OnStart(audioRoot.transform.Find("Music").GetComponent<AudioSource>(), sound_audioSource[0], sound_audioSource[1]);
        }
        
        TopOffset = AndroidManager.OnGetTopOffsetValue();
    }

    //从luanch开始初始化的我们的框架
    private void OnGameTableLoadFinish()
    {
        InitUI();

        CurStateType = ENState.HOME;
        //遮罩混肴
        EventDispatcher.Notify<bool>("OnSetHomeMask", true);
    }

    private void InitUI()
    {
        //这个是从用户那里拿数据到ui服务的
        UITopInfomation topInfomationUIData = UIManager.Instance.GetUIData<UIProxyTopInfomation, UITopInfomation>();
        UIManager.Instance.OpenUI<UICtrlTopInfomation>(topInfomationUIData);


        UIManager.Instance.OpenUI<UICtrlHome>();

        AndroidManager.OnUnityInitFinished();

        UIProxyTopInfomation topInfomationProxy = UIManager.Instance.GetProxy<UIProxyTopInfomation>();
        //这里向服务器发送请求,如果成功会调用OnReceived这个函数.
        if (topInfomationProxy != null)
        {
            topInfomationProxy.Request<SessionContent>((int)SessionRoute.RequestCoinPos, OnReceived);
        }
        // Uses m_CoinPos as it stands at this moment, which is zero unless OnReceived has already
        // run before this line.
        Vector3 pos = Camera.main.WorldToScreenPoint(m_CoinPos);
        // Screen y is flipped to a top-left origin: with a height of 1920 and pos.y of 1800, the
        // value sent is 120.
        AndroidManager.OnSetCoinIconPositiony((int)pos.x, (int)(Screen.height - pos.y));


        UIManager.Instance.OpenUI<UICtrlMask>();
        Utils.SetMask(false);
    }

    public void OnReceived(int sessionId, SessionContent content)
    {
        switch ((SessionRoute)sessionId)
        {
            case SessionRoute.RequestCoinPos:
                {
                    // A direct cast throws on a mismatched type, so the null check only covers
                    // null content.
                    SessionLifeCoinPos session = (SessionLifeCoinPos)content;
                    if(null != session)
                    {
                        m_CoinPos = session.CoinPos;
                    }
                }
                break;
        }
    }

    public Coroutine StartCoroutine(IEnumerator ienumerator)
    {
        // MainEntry is assigned in OnStart, so calling this before OnStart has run fails.
        return MainEntry.StartCoroutine(ienumerator);
    }

    public void StopCoroutine(Coroutine coroutine)
    {
        MainEntry.StopCoroutine(coroutine);
    }

    //Update统一的驱动力
    public void OnFixedUpdate()
    {
        AudiosManager.Instance.OnFixedUpdate();
        Singleton<User>.Instance.OnFixedUpdate();
        UIManager.Instance.OnFixedUpdate();
        HomeManager.Instance.OnFixedUpdate();
    }

    public void OnUpdate()
    {
    }

    public void OnLateUpdate()
    {
    }

    /// <summary>
    /// ASYNC
    /// </summary>
    public void Destroy()
    {
        Singleton<User>.Instance.OnDestroy();
    }

    public void OnPause(bool isPause)
    {
    }
}
