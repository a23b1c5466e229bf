/*
 * Lobby event button that claims one festival activity entry, pulses its image with a looping fade
 * while shown, and removes itself when clicked or when the entry's countdown reaches zero. Awake
 * wires the click, lets the subclass pick a sprite through setInitImage, then claims data. If the
 * manager has no unclaimed entry, the button destroys itself at once. On a click or an expired
 * countdown it reports the entry's prize number to CFestivalActivitesDataMgr before destroying
 * itself, and OnDestroy stops the tween and detaches the shine material.
 */
using DG.Tweening;
using System;
using UITools;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public abstract class CAbstractButtonMgr : MonoBehaviour
{
    [SerializeField]
    protected Button m_btnClick;
    [SerializeField]
    protected Image m_imageBtn;
    [SerializeField]
    protected UIModifiedCharGenerator m_charGeneratorTime;
    [SerializeField]
    protected Material m_materialShine;
    /// <summary>
    /// The entry claimed from the manager. It stays null when none was available, and then the
    /// countdown and the removal report both do nothing.
    /// </summary>
    protected CFestivalActivitesDataMgr.CActiveiteData m_activteData;
    /// <summary>
    /// Kept alive by SetAutoKill(false), so it has to be killed explicitly in OnDestroy.
    /// </summary>
    protected Tweener m_tweenAni;

    protected CAbstractButtonMgr()
    {
    }

    private void Awake()
    {
        this.m_btnClick.onClick.AddListener(new UnityAction(this.onClick));
        this.setInitImage();
        this.initData();
    }

    private void initData()
    {
        this.setButtonData();
    }

    private void onCallbackThisButtonClose()
    {
        if (this.m_activteData != null)
        {
            CFestivalActivitesDataMgr._instance.setButtonRemoveAck(this.m_activteData.m_sPrizeNumber);
        }
    }

    private void onClick()
    {
        // Clicks are ignored while the lobby sector controller is rolling, so the button and its
        // entry survive until a later click.
        if (!LobbyMap.SectorController._Instance.IsRolling())
        {
            CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
            CFestivalActivitesDataMgr._instance.sendGetPrize();
            this.onCallbackThisButtonClose();
            UnityEngine.Object.Destroy(base.gameObject);
        }
    }

    private void OnDestroy()
    {
        this.setImageButtonShine(false);
        if (this.m_tweenAni != null)
        {
            this.m_tweenAni.Kill(false);
            this.m_tweenAni = null;
        }
    }

    private void refreshTime()
    {
        if (((null != this.m_charGeneratorTime) && (null != this.m_charGeneratorTime)) && (this.m_activteData != null))
        {
            this.m_charGeneratorTime.ShowWords(this.m_activteData._sCountDown);
            // A countdown at or below zero ends the button the same way a click does, but without
            // requesting the prize.
            if (this.m_activteData._iCountdownSec <= 0)
            {
                this.onCallbackThisButtonClose();
                UnityEngine.Object.Destroy(base.gameObject);
            }
        }
    }

    private void setButtonData()
    {
        // Takes an entry not yet shown on a button; setting m_bShowButton marks it as taken by
        // this instance.
        CFestivalActivitesDataMgr.CActiveiteData notShowButton = CFestivalActivitesDataMgr._instance.getNotShowButton();
        if (notShowButton != null)
        {
            notShowButton.m_bShowButton = true;
            this.m_activteData = notShowButton;
            this.setImageButtonShine(true);
        }
        else
        {
            UnityEngine.Object.Destroy(base.gameObject);
        }
    }

    private void setImageButtonShine(bool bShine)
    {
        if (bShine)
        {
            this.m_imageBtn.material = this.m_materialShine;
            this.m_imageBtn.material.color = Color.white;
            // Fades the shine material's alpha toward 1.4 over 0.5 s and back, forever (-1 loops,
            // Yoyo, linear), using the prize number as the tween id. It reads m_activteData, so it
            // may only run after the entry is set.
            this.m_tweenAni = this.m_imageBtn.material.DOFade(1.4f, 0.5f).SetLoops<Tweener>(-1, LoopType.Yoyo).SetAutoKill<Tweener>(false).SetId<Tweener>(this.m_activteData.m_sPrizeNumber).SetEase<Tweener>(Ease.Linear);
        }
        else
        {
            // Resets the colour, then sets the material to null, which makes the Image use its
            // default material again.
            this.m_imageBtn.material.color = Color.white;
            this.m_imageBtn.material = null;
        }
    }

    private void Update()
    {
        this.refreshTime();
    }

    /// <summary>
    /// Subclasses set the starting sprite here; Awake calls it before the entry is claimed and
    /// before the shine material is applied.
    /// </summary>
    protected abstract void setInitImage();

    public delegate void Delegate_ValentineDay_CloseButtonShow();
}
