using System;

namespace Core
{
    public enum TimerType
    {
        enOnce,
    }

    public class TimerData
    {
        public TimerType type;
        public float interval;
        public Action body;
        /// <summary>
        /// The owner; a timer whose Unity object owner is destroyed never fires.
        /// </summary>
        public object objthis;
    }

    /// <summary>
    /// Counts game time handed to it by UIManager and calls body once interval has passed.
    /// </summary>
    public class Timer
    {
        private TimerData m_data;
        private float m_elapsed;
        private bool m_stopped;

        public Timer(TimerData data)
        {
            m_data = data;
        }

        public bool IsStopped
        {
            get { return m_stopped; }
        }

        public void Stop()
        {
            m_stopped = true;
        }

        public void Update(float deltaTime)
        {
            if (m_stopped)
            {
                return;
            }
            UnityEngine.Object owner = m_data.objthis as UnityEngine.Object;
            if (m_data.objthis is UnityEngine.Object && owner == null)
            {
                m_stopped = true;
                return;
            }
            m_elapsed += deltaTime;
            if (m_elapsed >= m_data.interval)
            {
                // A once-timer ends when it fires.
                m_stopped = m_data.type == TimerType.enOnce;
                m_elapsed = 0;
                m_data.body?.Invoke();
            }
        }
    }
}
