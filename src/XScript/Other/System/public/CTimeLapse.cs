using UnityEngine;

namespace Public
{
    public class CTimeLapse
    {
        /// <summary>
        /// 启动时间计数
        /// </summary>
        float m_fStartTimer;

        /// <summary>
        /// 构造函数
        /// </summary>
        public CTimeLapse()
        {
            // 取程序启动时间
            m_fStartTimer = Time.realtimeSinceStartup;
        }

        /// <summary>
        /// 获取当前时间和之前时间的差
        /// </summary>
        /// <returns></returns>
        public float getTimeLapse()
        {
            return Time.realtimeSinceStartup - m_fStartTimer;
        }

        /// <summary>
        /// 检测时间差是否大于规定的时间
        /// </summary>
        /// <param name="fLapse">规定时间</param>
        /// <returns>True: 规定的时间超过, False: 规定的时候未超过</returns>
        public bool isTimeLapse(float fLapse)
        {
            if (Time.realtimeSinceStartup - m_fStartTimer >= fLapse)
            {
                return true;
            } // if

            return false;
        }

        /// <summary>
        /// 刷新开始时间 重新开始计时
        /// </summary>
        public void refeshStartTime()
        {
            m_fStartTimer = Time.realtimeSinceStartup;
        }

    } // public class CTimeLapse
}
