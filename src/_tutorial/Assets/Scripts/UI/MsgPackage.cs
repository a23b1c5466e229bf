using UnityEngine;
using UnityEngine.Events;
using Utility;
using Utility.AppGlobalData;

public class MsgPackage : IMsgPackage
{
    UnityAction m_unityactionCloseEvent = null;
    UnityAction m_unityactionRunEvent = null;

    /// <summary>
    ///  The constructor function of [MsgPackage] Class
    /// </summary>
    /// <param name="arryPackage"> C# Server與Client端電文標準指示 </param>
    /// <param name="unityactionRunEvnet"> Msg 溝通互動完成後 會執行之Function</param>
    /// <param name="unityactionCloseEvent"> Msg Package關閉時會執行之Function </param>
    public MsgPackage(byte[] arryPackage, UnityAction unityactionRunEvnet = null, UnityAction unityactionCloseEvent = null, EExcutedScene eExcutedScene = EExcutedScene.All)
    {
        _arryByteMsgData = arryPackage;
        _eExcutedScene = eExcutedScene;
        m_unityactionRunEvent = unityactionRunEvnet;
        m_unityactionCloseEvent = unityactionCloseEvent;
        _bPlayingView = false;
    }

    /// <summary> C# Server與Client端電文標準指示 </summary>
    public byte[] _arryByteMsgData
    {
        get;
        set;
    }

    /// <summary> Msg Package是否已執行過 </summary>
    public bool _bPlayingView
    {
        get;
        set;
    }

    /// <summary> Msg Package能夠執行的場景 </summary>
    public EExcutedScene _eExcutedScene
    {
        get;
        set;
    }

    /// <summary> Msg Package執行入口函數 </summary>
    public void run()
    {
        _bPlayingView = true;
        bool bRet = XMain.sendMessage(_arryByteMsgData);

        if (m_unityactionRunEvent != null)
            m_unityactionRunEvent();
    }

    /// <summary> Msg Package關閉入口函數 </summary>
    public void close()
    {
        _bPlayingView = false;
        if (m_unityactionCloseEvent != null)
            m_unityactionCloseEvent();
    }
}
