/*
 * Moves the scene's background images and transforms under the named sibling containers "BackBg"
 * and "Bg" of this object's parent when the object wakes. Every move keeps the child's local
 * position, so its offset is the same relative to its new parent as it was to its old one. Images
 * always get a local scale of 1, while transforms in the m_tBack and m_tFront arrays keep their
 * own scale. SetOtherBg does the same for one image from OtherBg, under a container that the
 * caller names.
 */
using UnityEngine;
using UnityEngine.UI;

public class BgCreator : MonoBehaviour
{
    /// <summary>
    /// Images placed under the "BackBg" container in Awake.
    /// </summary>
    [SerializeField]Image[] BackBg;
    /// <summary>
    /// Images placed under the "Bg" container in Awake.
    /// </summary>
    [SerializeField]Image[] FrontBg;
    /// <summary>
    /// Images that only SetOtherBg places, one at a time, chosen by index.
    /// </summary>
    [SerializeField]Image[] OtherBg;

    /// <summary>
    /// Found by name in Awake, so any value set in the inspector is replaced.
    /// </summary>
    [SerializeField]Transform m_BackBg;
    [SerializeField]Transform m_FrontBg;
    [SerializeField]Transform[] m_tBack;
    [SerializeField]Transform[] m_tFront;

    public int _iCurrentGameNo
    {
        get { return LobbyMap.MapInfoMgr._iCurrentGameNo; }
    }
    /// <summary>
    /// Lookups are by direct child name of the parent, so the containers must be siblings of this
    /// object. A missing container skips the image moves but not the transform moves.
    /// </summary>
    void Awake()
    {
        m_BackBg = transform.parent.Find("BackBg");
        m_FrontBg = transform.parent.Find("Bg");

        if (null != m_BackBg)
        {
            SetImgParent(BackBg, m_BackBg);
        }

        if (null != m_FrontBg)
        {
            SetImgParent(FrontBg, m_FrontBg);
        }

        if (m_tBack != null)
        {
            SetTransParent(m_tBack, m_BackBg);
        }

        if (m_tFront != null)
        {
            SetTransParent(m_tFront, m_FrontBg);
        }
    }

    /// <summary>
    /// Looks up the container by name under this object's parent and does nothing if it is absent.
    /// The index must be between 1 and OtherBg.Length - 1, so index 0 is never applied. For
    /// example, with three images, only indices 1 and 2 move an image.
    /// </summary>
    public void SetOtherBg(string sTransName, int _iIndex)
    {
        Transform m_OtherBg = transform.parent.Find(sTransName);
        if (null != m_OtherBg)
        {
            if (OtherBg != null && OtherBg.Length > 0 && _iIndex > 0 && _iIndex < OtherBg.Length)
            {
                SetImgParent(OtherBg[_iIndex], m_OtherBg);
            }
        }

    }

    /// <summary>
    /// Reads the local position before reparenting because SetParent keeps the world position by
    /// default. Without that step, the old local offset would be lost under a parent with a
    /// different transform.
    /// </summary>
    void SetImgParent(Image _Img, Transform _tBg)
    {
        Transform _t = _Img.transform;
        Vector3 _Pos = _t.localPosition;
        _t.SetParent(_tBg);
        _t.localScale = new Vector3(1, 1, 1);
        _t.localPosition = _Pos;
    }

    /// <summary>
    /// Skips null entries so that a partly filled inspector array does not throw.
    /// </summary>
    void SetImgParent(Image[] m_AryImg, Transform _tBg)
    {
        if (CheckAry(m_AryImg))
        {
            for (int i = 0; i < m_AryImg.Length; i++)
            {
                if (null != m_AryImg[i])
                {
                    Vector3 _Pos = m_AryImg[i].transform.localPosition;
                    m_AryImg[i].transform.SetParent(_tBg);
                    m_AryImg[i].transform.localScale = new Vector3(1, 1, 1);
                    m_AryImg[i].transform.localPosition = _Pos;
                }
            }
        }
    }

    void SetTransParent(Transform _t, Transform _tBg)
    {
        Vector3 _Pos = _t.localPosition;
        _t.SetParent(_tBg);
        _t.localScale = new Vector3(1, 1, 1);
        _t.localPosition = _Pos;
    }

    /// <summary>
    /// Unlike the image overload, it restores the saved local scale instead of forcing it to 1.
    /// </summary>
    void SetTransParent(Transform[] m_Aryt, Transform _tBg)
    {
        if (CheckAry(m_Aryt))
        {
            for (int i = 0; i < m_Aryt.Length; i++)
            {
                if (null != m_Aryt[i])
                {
                    Vector3 _Pos = m_Aryt[i].localPosition;
                    Vector3 _Scale = m_Aryt[i].localScale;

                    m_Aryt[i].SetParent(_tBg);
                    m_Aryt[i].localScale = _Scale;
                    m_Aryt[i].localPosition = _Pos;
                }
            }
        }
    }

    /// <summary>
    /// True only for a non-null, non-empty array.
    /// </summary>
    bool CheckAry(Image[] m_AryImg)
    {
        bool bGo = false;
        if (m_AryImg != null && m_AryImg.Length > 0)
        {
            bGo = true;
        }

        return bGo;
    }

    bool CheckAry(Transform[] m_Aryt)
    {
        bool bGo = false;
        if (m_Aryt != null && m_Aryt.Length > 0)
        {
            bGo = true;
        }

        return bGo;
    }
}
