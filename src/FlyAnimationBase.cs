/*
 * Moves an object along per-axis animation curves during physics steps. InitAnimation stores the
 * CollectData, places the object at StartPos and builds the curves. FixedUpdate then samples X, Y
 * and scale each step until the total time passes, and finally stops and invokes the data's
 * callback.
 */
using UnityEngine;

public class FlyAnimationBase : MonoBehaviour
{
    private float FlyTime = 0.3f;     //初始飞行的时间

    protected float m_AllFlyTime;
    protected bool m_isStart;            //开始移动
    protected float m_distCovered;        //飞行过的路径
    protected AnimationCurve m_tmpCurveX; //X轴
    protected AnimationCurve m_tmpCurveY; //Y轴
    protected AnimationCurve m_tmpCurveScale;//放缩曲线
    protected CollectData m_CollectData;

    private float m_FlyTimer = 0; //飞行计数器

    public virtual void InitAnimation(CollectData collectData)
    {
        m_CollectData = collectData;

        // Total time is the hold before leaving plus the 0.3 second flight; for example, a WaitFly
        // of 0.06 gives 0.36.
        m_AllFlyTime = FlyTime + m_CollectData.WaitFly;
        m_isStart = true;

        transform.position = m_CollectData.StartPos;
        m_distCovered = 0;
        m_FlyTimer = 0;

        SetCurve();
    }

    protected virtual void Tick() { }

    private void FixedUpdate()
    {
        if(m_isStart)
        {
            // Because the test is <=, one sample is taken at or past the total before the callback
            // fires on the next step; z is forced to 0 on every sample.
            if(m_FlyTimer <= m_AllFlyTime )
            {
                //每个过程通过动画曲线获取位置
                float x = m_tmpCurveX.Evaluate(m_FlyTimer);
                float y = m_tmpCurveY.Evaluate(m_FlyTimer);
                transform.position = new Vector3(x, y, 0);
                float scale = m_tmpCurveScale.Evaluate(m_FlyTimer);
                transform.localScale = Vector3.one * scale;
                m_FlyTimer += Time.fixedDeltaTime;
            }
            else
            {
               m_isStart = false;
               m_FlyTimer = 0;
                m_CollectData.CallBack?.Invoke();
            }
        }
    }

    protected virtual void SetCurve()
    {
        m_tmpCurveX = new AnimationCurve();
        m_tmpCurveY = new AnimationCurve();
        m_tmpCurveScale = new AnimationCurve();

        // Keys hold the start position at scale 0.9 until WaitFly, then reach EndPos and EndScale
        // 0.3 seconds later; with a WaitFly of 0 the second key time repeats and Unity's AddKey
        // ignores it.
        m_tmpCurveX.AddKey(0, transform.position.x);
        m_tmpCurveY.AddKey(0, transform.position.y);
        m_tmpCurveScale.AddKey(0, .9f);

        float keyTime = m_CollectData.WaitFly;
        m_tmpCurveX.AddKey(keyTime, transform.position.x);
        m_tmpCurveY.AddKey(keyTime, transform.position.y);
        m_tmpCurveScale.AddKey(keyTime, .9f);

        //1.转移时间..
        keyTime += FlyTime;       
        m_tmpCurveX.AddKey(keyTime, m_CollectData.EndPos.x);
        m_tmpCurveY.AddKey(keyTime, m_CollectData.EndPos.y);
        m_tmpCurveScale.AddKey(keyTime, m_CollectData.EndScale);

        m_tmpCurveX.SmoothTangents(1, 1);
        m_tmpCurveY.SmoothTangents(1, 1);
        m_tmpCurveScale.SmoothTangents(1, 1);
    }

}
