/*
 * Plays a coin-collect effect in two timed phases driven by FixedUpdate. InitAnimation resets and
 * plays the Anim_FlyCoin clip and shows every coin object. After 0.35 seconds, Fly starts each
 * coin's FlyAnimationBase toward the end position with a 0.03 second stagger. Once the total
 * flight time has elapsed, the stored callback receives the type, the coin text and the end
 * position, and IsUsed, which was set true at InitAnimation, returns to false.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public struct FlyCoinsAniStruct
{
    public Vector3 EndPos;
    public Action<ShowAnimType, string,Vector3> CallBack;
    public string Coins;
    public FlyCoinsAniStruct(Vector3 EndPos, Action<ShowAnimType, string,Vector3> CallBack,string coin)
    {
        this.EndPos = EndPos;
        this.CallBack = CallBack;
        Coins = coin;
    }
}

/// <summary>
/// 收集金币动画.飞往指定地点
/// </summary>
public class FlyCoin : MonoBehaviour
{
    [Serializable]
    public class FlyCoinsData
    {
        public GameObject obj;
        public Image Icon;
    }

    private const float ANIMA_TIME = 0.35f;
    private const string ANIMA_NAME = "Anim_FlyCoin";

    public FlyCoin.FlyCoinsData[] CoinObjs;
    public Animation Animation;


    private bool m_AnimaSwitch;
    private bool m_FlySwitch;
    //金币起始动画和飞行时间统计
    private float m_DistCovered;
    //金币完整飞行动画时间
    private float m_AllFlyTime;
    private Vector3 m_FlyEnd;
    private Action<ShowAnimType, string,Vector3> m_CallBack;
    //最终显示内容
    private string m_Coins;

    private ShowAnimType m_ShowAnimType;

    public bool IsUsed = false;

    //初始化金币动画对象
    public void InitAnimation(FlyCoinsAniStruct data, ShowAnimType type)
    {
        //数值
        m_FlyEnd = data.EndPos;

        //动画状态清空
        Animation.Stop();
        Animation.Rewind();

        //设值
        m_CallBack = data.CallBack;
        m_Coins = data.Coins;

        for (int i = 0; i < CoinObjs.Length; i++)
        {
            CoinObjs[i].obj.SetActive(true);
        }

        //开始起始动画
        m_FlySwitch = false;
        m_AnimaSwitch = true;

        //动画状态初始化
        m_DistCovered = 0;
        // This is reset on every init because Fly adds the last coin's wait to it.
        m_AllFlyTime = 0.4f;

        IsUsed = true;

        //播放一次动画Anim_FlyCoin
        Animation.Play(ANIMA_NAME);
        
        m_ShowAnimType = type;
    }

    //飞金币的动画开始 
    public void Fly()
    {
        //循环每一个金币物体一个一个飞
        for (int i = 0; i < CoinObjs.Length; i++)
        {
            GameObject obj = CoinObjs[i].obj;
            // Each coin object must carry a FlyAnimationBase, or the InitAnimation call below
            // throws.
            FlyAnimationBase flyAni = obj.GetComponent<FlyAnimationBase>();

            float waitFlyTime = i * 0.03f;

            if (i == CoinObjs.Length - 1)
            {
                // With five coins the last one waits 0.12, so the total is 0.52, while that coin's
                // own flight ends near 0.42, letting every coin land before the callback.
                m_AllFlyTime = m_AllFlyTime + waitFlyTime;
            }

            flyAni.InitAnimation(new CollectData()
            {
                StartPos = obj.transform.position,
                EndPos = m_FlyEnd,
                //2.等待飞行的时间
                WaitFly = waitFlyTime,//第2个的等待飞行时间比第一个多0.03
                NeedArrive = false,
                EndScale = .4f,
                CallBack = () =>
                {
                    // obj is declared inside the loop, so each closure holds its own coin; for
                    // INGOT, every arriving coin raises the event once.
                    obj.SetActive(false);

                    if (m_ShowAnimType == ShowAnimType.INGOT)
                    {
                        EventDispatcher.Notify("OnPlaySavingPotCollectAnimEvent");
                    }
                }
            });
        }
    }

    public void FixedUpdate()
    {
        //动画效果1.金币动画动画展示
        if (m_AnimaSwitch)
        {
            if (m_DistCovered >= ANIMA_TIME)
            {
                // The counter restarts so that the flight phase is timed from zero.
                m_DistCovered = 0;
                m_AnimaSwitch = false;
                m_FlySwitch = true;
                Fly();
            }
            else
            {
                m_DistCovered += Time.fixedDeltaTime;
            }
        }

        //动画效果2.金币飞动
        else if (m_FlySwitch)
        {
            if (m_DistCovered >= m_AllFlyTime)
            {
                m_FlySwitch = false;
                // Fires on the first step after the counter reaches the total.
                m_CallBack?.Invoke(m_ShowAnimType, m_Coins ,m_FlyEnd);
                IsUsed = false;
            }
            else
            {
                m_DistCovered += Time.fixedDeltaTime;
            }
        }
    }
}
