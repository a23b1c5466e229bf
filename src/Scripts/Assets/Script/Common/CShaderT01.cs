/*
 * Animates two float properties on an Image's material. _ControlValue sweeps between 1 and 0 in
 * fixed steps each frame, while _NoiseValue is raised to 0.2 during a sweep and reset to 0.15 at
 * rest. ChangeAni picks the direction and the end callback. Update then steps the sweep until it
 * passes its bound, snaps the value to that bound and calls back.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 控制圖片材質的雜訊與數值動畫
/// </summary>
public class CShaderT01 : MonoBehaviour
{
    /// <summary>
    /// 須要控制的圖片
    /// </summary>
    private Image m_Image;
    /// <summary>
    /// 紀錄圖片的Material
    /// </summary>
    private Material m_Mat;
    /// <summary>
    /// 目前的控制數值
    /// </summary>
    private float m_iNowValue = 0;

    /// <summary>
    /// 每次更新的變化量
    /// </summary>
    private float m_Speed = 0.03f;

    /// <summary>
    /// Stored by ChangeAni and invoked once, when a sweep ends.
    /// </summary>
    private EndCallBack m_CallBack = null;
    /// <summary>
    /// 動畫結束呼叫事件
    /// </summary>
    public delegate void EndCallBack();

    private string m_sNoiseValue = "_NoiseValue";
    private string m_sControlValue = "_ControlValue";
    private int m_iNoiseValue = 0;
    /// <summary>
    /// Property ids are resolved once in Awake and reused by every SetFloat call that takes an id.
    /// </summary>
    private int m_iControlValue = 0;
    [SerializeField]
    private int m_iPlayAni = 0;


    #region Main_function
    private void Awake()
    {
        //取得需要處理UI
        if (null == m_Image)
        {
            m_Image = GetComponent<Image>();
        }

        //取得需要處理材質
        if (null == m_Mat)
        {
            // Requires an Image on this object, since m_Image is only assigned in this method.
            m_Mat = m_Image.material;
        }

        m_iNoiseValue = Shader.PropertyToID(m_sNoiseValue);
        m_iControlValue = Shader.PropertyToID(m_sControlValue);
        // Resting state: noise 0.15 and control 1.
        m_Mat.SetFloat(m_iNoiseValue, 0.15f);
        m_Mat.SetFloat(m_iControlValue, 1f);
    }



    /// <summary>
    /// 依目前狀態播放動畫
    /// </summary>
    private void Update()
    {
        //播放動畫中
        if (0 != m_iPlayAni)
        {
            //播放出現
            if (1 == m_iPlayAni)
            {
                RunAni();
            }

            //播放離開
            else
            {
                RunAniBack();
            }
        }
    }
    #endregion


    #region Extend_function
    /// <summary>
    /// 變更動畫
    /// </summary>
    public void ChangeAni(bool _bDoBack, EndCallBack _CallBack)
    {
        m_CallBack = _CallBack;
        // The sweep resumes from the material's current value, so a sweep reversed midway
        // continues from where it stopped.
        m_iNowValue = m_Mat.GetFloat(m_sControlValue);
        m_Mat.SetFloat(m_iNoiseValue, 0.2f);
        if (_bDoBack)
        {
            m_iPlayAni = 2;
        }
        else
        {
            m_iPlayAni = 1;
        }
    }
    #endregion


    #region Private_function
    /// <summary>
    /// 執行出現動畫
    /// </summary>
    private void RunAni()
    {
        //變更數值
        if (0.0f <= m_iNowValue)
        {
            // Starting from 1, steps of 0.03 continue while the value is at least 0. That takes
            // about 34 frames and ends near -0.02, which the next frame snaps to 0. The speed
            // depends on the frame rate.
            m_iNowValue -= m_Speed;
            m_Mat.SetFloat(m_iControlValue, m_iNowValue);
        }
        else
        {
            m_Mat.SetFloat(m_iNoiseValue, 0.15f);
            m_Mat.SetFloat(m_iControlValue, 0.0f);
            // The mode is cleared before the callback runs, so the callback may start another
            // sweep.
            m_iPlayAni = 0;
            if (null != m_CallBack)
            {
                m_CallBack();
            }
        }
    }


    /// <summary>
    /// 執行離開時動畫
    /// </summary>
    private void RunAniBack()
    {
        //變更數值
        if (1.0f >= m_iNowValue)
        {
            // Mirrors RunAni: starting from 0, the value climbs until just above 1, then snaps to
            // 1.
            m_iNowValue += m_Speed;
            m_Mat.SetFloat(m_iControlValue, m_iNowValue);
        }
        else
        {
            m_Mat.SetFloat(m_iNoiseValue, 0.15f);
            m_Mat.SetFloat(m_iControlValue, 1.0f);
            m_iPlayAni = 0;
            if (null != m_CallBack)
            {
                m_CallBack();
            }
        }
    }
    #endregion
}
