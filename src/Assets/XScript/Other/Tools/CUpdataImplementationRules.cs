using UnityEngine;

public class CUpdataImplementationRules : MonoBehaviour
{
    /// <summary>
    /// 执行规则方法: 往返.
    /// </summary>
    /// <param name="fWaitingTime">规则执行的周期时间</param>
    /// <param name="fMin">最小值</param>
    /// <param name="fMax">最大值</param>
    /// <param name="fExecutionTime">外部已执行时间</param>
    /// <returns></returns>
    public static float getCycleRules(float fWaitingTime, ref float fMin, ref float fMax, ref float fExecutionTime)
    {
        float fRetValue = Mathf.Lerp(fMin, fMax, fExecutionTime);

        fExecutionTime += Time.deltaTime / fWaitingTime;
        if (fExecutionTime >= 1f)
        {
            fRetValue = fMax;

            float fTemp = fMin;
            fMin = fMax;
            fMax = fTemp;

            fExecutionTime = 0f;
        } // if

        return fRetValue;
    }

    /// <summary>
    /// 执行规则方法: 单向.
    /// </summary>
    /// <param name="fWaitingTime">规则执行的周期时间</param>
    /// <param name="fMin">最小值</param>
    /// <param name="fMax">最大值</param>
    /// <param name="fExecutionTime">外部已执行时间</param>
    /// <param name="bEnd">外部判断的标志</param>
    /// <returns></returns>
    public static float getUnidirectionalRules(float fWaitingTime, float fMin, float fMax, ref float fExecutionTime, ref bool bEnd)
    {
        float fRetValue = Mathf.Lerp(fMin, fMax, fExecutionTime);

        fExecutionTime += Time.deltaTime / fWaitingTime;
        if (fExecutionTime >= 1f)
        {
            fRetValue = fMax;
            bEnd = true;
            fExecutionTime = 0f;
        } // if

        return fRetValue;
    }

    /// <summary> <para>执行规则方法: 等待.</para>
    /// <para>执行完毕后返回“真”，没有执行完毕返回“假”</para></summary>
    /// <param name="fWaitingTime">要执行的规则周期时间</param>
    /// <param name="fExecutionTime">外部已执行时间</param>
    /// <returns></returns>
    public static bool getWaitTimeRules(float fWaitingTime, ref float fExecutionTime)
    {
        bool bRetValue = false;

        fExecutionTime += Time.deltaTime;
        if (fExecutionTime >= fWaitingTime)
        {
            bRetValue = true;
            fExecutionTime = 0f;
        } // if

        return bRetValue;
    }
}
