/*
 * Base MonoBehaviour for dialogs that implements IDialog by exposing configuration and runtime
 * state as get/set properties over backing fields. Defaults are EExcutedScene.All,
 * EPriority.NORMAL and EDialogType.FUNCTION_DIALOG. Subclasses supply the lifecycle through the
 * abstract load, run, close and destroyImmediate methods. Views such as CGenerallyDialogView write
 * into these properties, for example by assigning _tfDialog and chaining callbacks onto the
 * UnityAction hooks, so the properties carry the state the dialog and its view share.
 */
using UnityEngine;
using UnityEngine.Events;

public abstract class AbstractDialog : MonoBehaviour, IDialog
{

    protected EExcutedScene m_eExcutedScene     = EExcutedScene.All;
    protected EPriority m_ePriority             = EPriority.NORMAL;
    protected int m_iLayer;
    protected bool m_bMutualExclusion;

    //资源相关数据
    public string _sBundlePrefabName
    {
        get
        {
            return m_sBundlePrefabName;
        }

        set
        {
            m_sBundlePrefabName = value;
        }
    } private string m_sBundlePrefabName = string.Empty;


    public EPriority _ePriority
    {
        get
        {
            return m_ePriority;
        }

        set
        {
            m_ePriority = value;
        }
    }


    public int _iLayer
    {
        get
        {
            return m_iLayer;
        }

        set
        {
            m_iLayer = value;
        }
    }


    public bool _bMutualExclusion
    {
        get
        {
            return m_bMutualExclusion;
        }

        set
        {
            m_bMutualExclusion = value;
        }
    }


    public EDialogType _eType
    {
        get
        {
            return m_eType;
        }

        set
        {
            m_eType = value;
        }
    } private EDialogType m_eType = EDialogType.FUNCTION_DIALOG;


    /// <summary>
    /// Auto-property with a compiler-generated backing field. It defaults to false.
    /// </summary>
    public bool _bReservedWhenChangeScene
    {
        get;
        set;
    }

    public EExcutedScene _eExcutedScene
    {
        get
        {
            return m_eExcutedScene;
        }

        set
        {
            m_eExcutedScene = value;
        }
    }


    /// <summary>
    /// CGenerallyDialogView.showDialog assigns its moved body Transform here just before calling
    /// DialogMgr.ShowDlg.
    /// </summary>
    public Transform _tfDialog
    {
        get
        {
            return m_tfDialog;
        }

        set
        {
            m_tfDialog = value;
        }
    } private Transform m_tfDialog = null;


    /// <summary>
    /// Null until assigned, so readers must check it before starting an animation.
    /// </summary>
    public CTweenAnimation _animationTween
    {
        get
        {
            return m_animationTween;
        }

        set
        {
            m_animationTween = value;
        }
    } private CTweenAnimation m_animationTween = null;


    /// <summary>
    /// Because this is a property with a setter, a caller's `+=` or `-=` reads the delegate,
    /// combines it and writes the result back. For example, adding A then B yields a delegate that
    /// invokes A and then B.
    /// </summary>
    public UnityAction _unityActionAnimation_AfterOpen
    {
        get
        {
            return m_unityActionAnimation_AfterOpen;
        }

        set
        {
            m_unityActionAnimation_AfterOpen = value;
        }
    } private UnityAction m_unityActionAnimation_AfterOpen = null;


    public UnityAction _unityActionAnimation_AfterClose
    {
        get
        {
            return m_unityActionAnimation_AfterClose;
        }

        set
        {
            m_unityActionAnimation_AfterClose = value;
        }
    } private UnityAction m_unityActionAnimation_AfterClose = null;


    public UnityAction _unityActionAnimation_BeforeOpen
    {
        get
        {
            return m_unityActionAnimation_BeforeOpen;
        }

        set
        {
            m_unityActionAnimation_BeforeOpen = value;
        }
    } private UnityAction m_unityActionAnimation_BeforeOpen = null;


    public UnityAction _unityActionAnimation_BeforeClose
    {
        get
        {
            return m_unityActionAnimation_BeforeClose;
        }

        set
        {
            m_unityActionAnimation_BeforeClose = value;
        }
    } private UnityAction m_unityActionAnimation_BeforeClose = null;


    public bool _bOpened
    {
        get
        {
            return m_bOpened;
        }

        set
        {
            m_bOpened = value;
        }
    } private bool m_bOpened = false;


    public GameObject _goDialog
    {
        get
        {
            return m_goDialog;
        }

        set
        {
            m_goDialog = value;
        }
    } private GameObject m_goDialog = null;


    public bool _bSpecialDlg
    {
        get
        {
            return m_bSpecialDlg;
        }

        set
        {
            m_bSpecialDlg = value;
        }
    } private bool m_bSpecialDlg = false;

    public abstract void load();
    public abstract void run();
    public abstract void close();
    public abstract void destroyImmediate();


    /// <summary>
    /// Dialogs can be forced closed unless a subclass overrides this to return false.
    /// </summary>
    public virtual bool canBeForcedOff()
    {
        return true;
    }

    /// <summary>
    /// Empty and non-virtual in this base.
    /// </summary>
    public void onCloseDialogByReturnButton()
    {
    }

}
