/*
 * Stages reward amounts and text in static fields, shows them in a reward dialog loaded from a
 * bundle, and plays a coin animation when the player collects. Rewards live in a three-slot array
 * indexed by reward type, with duplicate types summed. Callers can fill it before the dialog
 * exists, and setRewardInfo applies it once onEndBundleLoad or updateRewardInfo runs. When a
 * content string is set, a text page with an OK button shows first and OK switches to the reward
 * page. Collect starts showJustWashAni; when that ends, the stored callback runs and the dialog
 * closes. OnDestroy resets the static state.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using Utility;
using System;
using Lobby;

namespace UIRewardBox
{
    /// <summary>
    /// One reward entry made of a type and an amount; the fields are public so the dialog's slot
    /// array can sum more into m_uintRewardValue.
    /// </summary>
    public class SRewardItem//数据传输结构
    {
        public ERewardType m_eRewardType;
        public uint m_uintRewardValue;
        public bool m_bShow;
        public SRewardItem(ERewardType _eRewardType, uint _uintRewardValue)
        {
            m_eRewardType = _eRewardType;
            m_uintRewardValue = _uintRewardValue;
            // m_bShow is true only when the amount is non-zero.
            m_bShow = m_uintRewardValue != 0;
        }
        /// <summary>
        /// Raw item types go through iItemType2ERewardType, so an unrecognised type becomes
        /// WORLD_MONEY.
        /// </summary>
        public SRewardItem(int _iItemType, uint _uintRewardValue)
        {
            m_eRewardType = CUIRewardBox.iItemType2ERewardType(_iItemType);
            m_uintRewardValue = _uintRewardValue;
            m_bShow = m_uintRewardValue != 0;
        }
    }
}
public class CUIRewardBox : CGenerallyDialogView
{

    [SerializeField] UIRewardBox.CTitleTypeMgr m_TitleTypeMgr;
    [SerializeField] ScrollRect m_scrollRectContent;
    [SerializeField] Text m_textContent;
    [SerializeField] UIRewardBox.CRewardContent m_RewardContent;
    [SerializeField] Button m_btnCollect;
    [SerializeField] Button m_btnOK;
    [SerializeField] COpenAni m_aniPage;


    private Tweener m_btnTween;
    /// <summary>
    /// Set when the dialog starts or its bundle finishes loading, and cleared in OnDestroy. The
    /// static setters use it to apply changes to an open dialog at once; otherwise they only stage
    /// data.
    /// </summary>
    public static CUIRewardBox g_UIRewardBox;
    private static string m_sContent;
    private static UIRewardBox.ETitleType m_eTitleType;
    /// <summary>
    /// One slot per reward type, indexed by the enum value cast to int, so every ERewardType used
    /// must be below 3. It stays null until something is staged and is set back to null once the
    /// coin animation starts.
    /// </summary>
    private static UIRewardBox.SRewardItem[] m_aryRewardItem;    
    private static EExcutedScene m_eExecutedScene = EExcutedScene.All;
    private static UnityAction m_EndCallBack;
    private static Transform m_transTempClickPos;
    /// <summary>
    /// Only non-default arguments overwrite staged state: an empty content string, the NORMAL
    /// title, a null list or a null callback keep whatever an earlier call staged. A list is summed
    /// into the staged slots, so a staged 100 plus a list item of the same type worth 50 gives 150.
    /// </summary>
    public static void showRewardBox(UnityAction _EndCallBack = null, UIRewardBox.ETitleType _eTitleType = UIRewardBox.ETitleType.NORMAL, List<UIRewardBox.SRewardItem> _listRewardItem = null, string _sContent = null, EExcutedScene eExcutedScene = EExcutedScene.LOBBYMAP, UnityAction onClickAccessEvent = null, EPriority _priority = EPriority.ABOVE_NORMAL, bool bOverLayer = false, bool bSpecialDlg = false)
    {
        if (!string.IsNullOrEmpty(_sContent))
        {
            setContentString(_sContent);
        }
        if (_eTitleType != UIRewardBox.ETitleType.NORMAL)
        {
            setTitleType(_eTitleType);
        }
        if (_listRewardItem != null)
        {
            setRewardInfoData(_listRewardItem);//说明是单机
        }
        if (_EndCallBack != null)
        {
            setOkCallback(_EndCallBack);
        }
        m_eExecutedScene = eExcutedScene;
        // The first call loads the dialog bundle and the staged data is applied in
        // onEndBundleLoad; later calls refresh the open dialog directly.
        if (g_UIRewardBox == null)
        {
            DialogViewSetUp.openRewardBoxBundle(onClickAccessEvent, onEndBundleLoad, m_eExecutedScene, EDialogType.FUNCTION_DIALOG_CANT_ESC, _priority, bOverLayer);
        }
        else
        {
            g_UIRewardBox.updateRewardInfo();
        }
    }
    /// <summary>
    /// Hands the first two slot totals to CCoinAniMgr and then clears the staged array, so the same
    /// rewards are not animated twice. With nothing staged, the callback runs at once and no
    /// animation plays.
    /// </summary>
    public static void showJustWashAni(UnityAction _EndCallBack, Transform _tfStartTarget = null, List<UIRewardBox.SRewardItem> _listRewardItem = null, Rect _rectStartRange = default(Rect), Lobby.CEmissionSetting emissionSetting = null)
    {//根据物品数量　发射金币
        if (_listRewardItem != null)
        {
            setRewardInfoData(_listRewardItem);//如果是集换式的走这里  宝典全部收集走这里
        }
        if (m_aryRewardItem != null)
        {
            uint[] pryItemValues = getItemsNum();
            Lobby.CCoinAniMgr.Instance.showWashInfoAni(pryItemValues[0], pryItemValues[1], _tfStartTarget, _EndCallBack, _rectStartRange, emissionSetting);
            m_aryRewardItem = null;
        }
        else if (_EndCallBack != null)
        {
            _EndCallBack();
        }
    }
    /// <summary>
    /// The transform is only stored here for other code to read back through getClickBtnTransform.
    /// </summary>
    public static void setClickBtnTransform(Transform trans)
    {
        m_transTempClickPos = trans;
    }
    public static Transform getClickBtnTransform()
    {
        return m_transTempClickPos;
    }
    private static uint[] getItemsNum()
    {
        // The result has one entry per slot, and empty slots give 0.
        uint[] puintNums = new uint[m_aryRewardItem.Length];
        for (int i = 0; i < puintNums.Length; i ++)
        {
            if (m_aryRewardItem[i] != null)
            {
                puintNums[i] = m_aryRewardItem[i].m_uintRewardValue;
            }
            else
            {
                puintNums[i] = 0;
            }
        }
        return puintNums;
    }
    public static void setOkCallback(UnityAction _EndCallBack)
    {
        m_EndCallBack = _EndCallBack;
    }
    public static void setContentString(string _sContent)
    {
        m_sContent = _sContent;
        if (g_UIRewardBox != null)
        {
            g_UIRewardBox.setContentStringNow();
            g_UIRewardBox.showContentPage(true);
        }
    }
    public static void setTitleType(UIRewardBox.ETitleType _eTitleType)
    {
        m_eTitleType = _eTitleType;
        if (g_UIRewardBox != null)
        {
            g_UIRewardBox.setTitleTypeNow();
        }
    }
    /// <summary>
    /// Clears both the staged array and, when the dialog is open, the items already shown.
    /// </summary>
    public static void clearItemList()
    {
        m_aryRewardItem = null;
        if (g_UIRewardBox != null)
        {
            g_UIRewardBox.clearItemNow();
        }
    }
    /// <summary>
    /// While the dialog is open, items go straight to the content view and m_aryRewardItem is left
    /// unchanged; otherwise they are summed into the staged slots.
    /// </summary>
    public static void addItems(List<UIRewardBox.SRewardItem> _listRewardItem)
    {
        if (_listRewardItem != null)
        {
            if (g_UIRewardBox == null)
            {
                setRewardInfoData(_listRewardItem);
            }
            else
            {
                for (int i = _listRewardItem.Count, iIndex = 0; iIndex < i; iIndex++)
                {
                    g_UIRewardBox.addItemNow(_listRewardItem[iIndex]);
                }
            }
        }
    }
    /// <summary>
    /// Unlike the other overloads this one has no zero check, and it copies the item's type and
    /// amount into the slot instead of storing the object itself.
    /// </summary>
    public static void addItem(UIRewardBox.SRewardItem _rewardItemData)
    {//单机
        if (m_aryRewardItem == null)
        {
            m_aryRewardItem = new UIRewardBox.SRewardItem[3];
        }
        addNewItem(_rewardItemData.m_eRewardType, _rewardItemData.m_uintRewardValue);
    }
    public static void addItem(UIRewardBox.ERewardType _eRewardType, uint _uintRewardValue)
    {
        // Zero amounts are ignored and do not create the array.
        if (_uintRewardValue > 0)
        {
            if (m_aryRewardItem == null)
            {
                m_aryRewardItem = new UIRewardBox.SRewardItem[3];
            }
            addNewItem(_eRewardType, _uintRewardValue);
        }
    }
    public static void addItem(int _iItemType, uint _uintRewardValue)
    {
        if (_uintRewardValue > 0)
        {
            if (m_aryRewardItem == null)
            {
                m_aryRewardItem = new UIRewardBox.SRewardItem[3];
            }
            UIRewardBox.ERewardType eItemType = iItemType2ERewardType(_iItemType);
            addNewItem(eItemType, _uintRewardValue);
        }
    }
    /// <summary>
    /// The slot keeps the running total. An open dialog, however, receives a new item holding only
    /// the added amount: with a slot at 100 and 50 added, the slot becomes 150 and the view gets an
    /// item of 50.
    /// </summary>
    private static void addNewItem(UIRewardBox.ERewardType eItemType, uint _uintRewardValue)
    {
        int iItemIndex = (int)eItemType;
        if (m_aryRewardItem[iItemIndex] == null)
        {
            m_aryRewardItem[iItemIndex] = new UIRewardBox.SRewardItem(eItemType, _uintRewardValue);
        }
        else
        {
            m_aryRewardItem[iItemIndex].m_uintRewardValue += _uintRewardValue;
        }
        if (g_UIRewardBox != null)
        {
            g_UIRewardBox.addItemNow(new UIRewardBox.SRewardItem(eItemType, _uintRewardValue));
        }
    }
    public static UIRewardBox.ERewardType iItemType2ERewardType(int _iItemType)
    {
        // Item types not matched below fall back to WORLD_MONEY.
        UIRewardBox.ERewardType eItemType = UIRewardBox.ERewardType.WORLD_MONEY;
        switch (_iItemType)
        {
            case (int)Mission.EItemType.COIN:
                {
                    //通俗说,就是钞票
                    eItemType = UIRewardBox.ERewardType.WORLD_MONEY;
                    break;
                }
            case (int)Mission.EItemType.DIAMOND:
                {
                    eItemType = UIRewardBox.ERewardType.DIAMOND;
                    break;
                }
            case (int)Mission.EItemType.LOTTERY_TICKET:
                {
                    eItemType = UIRewardBox.ERewardType.LOTTERY_TICKET;
                    break;
                }
            default:
                {
                    break;
                }

        }
        return eItemType;
    }
    /// <summary>
    /// The start position is applied only when it is greater than 0, so both 0 and the default -1
    /// read from the current position. The code reads a count with readInt(1), then for each item a
    /// type with readInt(1) and an amount with readUInt(4), and returns the items in read order.
    /// </summary>
    public static List<UIRewardBox.SRewardItem> unPackItemData(ByteArray _itemData, int _iStartPosition = -1)
    {//解析包
        List<UIRewardBox.SRewardItem> listRiskRward = new List<UIRewardBox.SRewardItem>();
        if (_iStartPosition > 0)
        {
            _itemData.position = _iStartPosition;
        }
        int itemNum = _itemData.readInt(1);
        int itemType = 0;
        uint rewardNum = 0;
        for (int i = 0; i < itemNum; ++i)
        {
            itemType = _itemData.readInt(1);
            rewardNum = _itemData.readUInt(4);
            listRiskRward.Add(new UIRewardBox.SRewardItem(itemType, rewardNum));
        }
        return listRiskRward;
    }
    public void setContentStringNow()
    {
        setTitleText();
    }
    public void setTitleTypeNow()
    {
        m_TitleTypeMgr.setTitleType(m_eTitleType);
    }
    public void addItemNow(UIRewardBox.SRewardItem _rewardItemData)
    {
        m_RewardContent.setContentItem(_rewardItemData);
        m_RewardContent.updateReward();
    }
    public void clearItemNow()
    {
        m_RewardContent.clearContentItem();
        m_RewardContent.updateReward();
    }
    private static void onEndBundleLoad(GameObject _gameObject)
    {
        // A null object leaves g_UIRewardBox unset and nothing is shown.
        if (_gameObject != null)
        {
            g_UIRewardBox = _gameObject.GetComponent(typeof(CUIRewardBox)) as CUIRewardBox;
            g_UIRewardBox.setRewardInfo();
        }
    }
    /// <summary>
    /// The first item of each type is stored as the caller's own object, so later sums into that
    /// slot also change the object in the caller's list.
    /// </summary>
    private static void setRewardInfoData(List<UIRewardBox.SRewardItem> _listRewardItem)
    {
        if (_listRewardItem != null)
        {
            int iIndex = 0;
            if (m_aryRewardItem == null)
            {
                m_aryRewardItem = new UIRewardBox.SRewardItem[3];
            }
            for (int i = 0; i < _listRewardItem.Count; i++)
            {
                iIndex = (int)_listRewardItem[i].m_eRewardType;
                if (m_aryRewardItem[iIndex] == null)
                {
                    m_aryRewardItem[iIndex] = _listRewardItem[i];
                }
                else
                {
                    m_aryRewardItem[iIndex].m_uintRewardValue += _listRewardItem[i].m_uintRewardValue;
                }
            }
        }
    }

    public void updateRewardInfo()
    {
        setRewardInfo();
    }
    private void setRewardInfo()
    {
        // Removing before adding keeps repeated refreshes from stacking duplicate click handlers.
        m_btnCollect.onClick.RemoveListener(onCollectBtnClick);
        m_btnCollect.onClick.AddListener(onCollectBtnClick);
        m_btnOK.onClick.RemoveListener(onOkClick);
        m_btnOK.onClick.AddListener(onOkClick);
        // A content string takes priority; any staged items stay in the array until OK switches to
        // the reward page.
        if (!string.IsNullOrEmpty(m_sContent))
        {
            setContentString(m_sContent);
            showContentPage(true);
        }
        else
        {
            if (m_aryRewardItem != null)
            {
                m_RewardContent.setContentItems(m_aryRewardItem);
                m_RewardContent.updateReward();
                m_TitleTypeMgr.setTitleType(m_eTitleType);
                showContentPage(false);
                showOpenAni();
            }
            else
            {
				// With nothing staged, an empty three-slot array is shown. The page then opens
				// with no items, and collecting animates zero totals.
				if(m_aryRewardItem == null)
					m_aryRewardItem = new UIRewardBox.SRewardItem[3];
				m_RewardContent.setContentItems(m_aryRewardItem);
				showOpenAni();
				showContentPage(false);
            }
        }
    }
    /// <summary>
    /// True shows the text page with its OK button and stops the open animation; false shows the
    /// title, the reward items and the collect button.
    /// </summary>
    public void showContentPage(bool _bHasContent)
    {
        if (_bHasContent)
        {
            m_aniPage.stopOpenAni();
        }
        m_TitleTypeMgr.gameObject.SetActive(!_bHasContent);
        m_btnCollect.gameObject.SetActive(!_bHasContent);
        m_RewardContent.gameObject.SetActive(!_bHasContent);
        m_textContent.gameObject.SetActive(_bHasContent);
        m_scrollRectContent.gameObject.SetActive(_bHasContent);
        m_btnOK.gameObject.SetActive(_bHasContent);
    }
    /// <summary>
    /// Reached from OK once the switch-out animation ends; the reward page is then filled from the
    /// staged slots and plays its switch-in and open animations.
    /// </summary>
    private void switchPage()
    {
        showContentPage(false);
        if (m_aryRewardItem != null && m_aryRewardItem.Length > 0)
        {
            m_RewardContent.setContentItems(m_aryRewardItem);
            m_RewardContent.updateReward();
            m_TitleTypeMgr.setTitleType(m_eTitleType);
            m_aniPage.showSwitchInPage(showOpenAni);//打开桌子的动画
        }
    }
    private void showOpenAni()
    {
        m_aniPage.showOpenAni(showButtonAni);//打开所有的金币动画
    }
    private void showButtonAni()
    {
        // Loops forever as a yoyo fade with auto-kill off, so the tween stays alive until
        // OnDestroy kills it.
        m_btnTween = m_btnCollect.image.material.DOFade(1.7f, 0.3f).SetLoops(-1, LoopType.Yoyo).SetAutoKill(false).SetEase(Ease.Linear);
    }
    private void setTitleText()
    {
        m_textContent.text = m_sContent;
    }
    /// <summary>
    /// Resetting the statics here means the next showRewardBox starts from an empty title, content,
    /// reward set and callback.
    /// </summary>
    void OnDestroy()
    {
        g_UIRewardBox = null;
        m_eTitleType = UIRewardBox.ETitleType.NORMAL;
        m_aryRewardItem = null;
        m_EndCallBack = null;
        m_sContent = null;
        if (m_btnTween != null)
        {
            m_btnTween.Kill();
        }
    }
    private void onOkClick()//OK按钮
    {
        CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
        // The array is allocated with three slots whenever it exists, so in practice this checks
        // only whether rewards are still staged.
        if (m_aryRewardItem != null && m_aryRewardItem.Length > 0)//如果隐藏这些道具没有收集
        {
            m_aniPage.showSwitchOutPage(switchPage);
        }
        else//如果道具全部收集
        {
            onCollectBtnClick();
        }
    }
    private void onCollectBtnClick()//collect按钮　按钮关闭整个界面
    {
        // Disabling the button first stops a second click from starting another coin animation.
        m_btnCollect.interactable = false;
        CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_BUTTON);
        // The null list makes showJustWashAni use the staged slots; coins start from a 100 by 40
        // area centred on the collect button.
        showJustWashAni(onWashCoinEnd, m_btnCollect.transform, null, new Rect(-50, -20, 100, 40));
    }
    /// <summary>
    /// The caller's callback runs before the dialog closes, while the static state has not yet been
    /// reset by OnDestroy.
    /// </summary>
    private void onWashCoinEnd()
    {
        if (m_EndCallBack != null)
        {
            m_EndCallBack();
        }
        setCloseDialog();
    }

    protected override void Start()
    {
        base.Start();
        // Also registers the instance here, so the static setters reach this dialog even when it
        // was not created through onEndBundleLoad.
        g_UIRewardBox = this;
        startShowDialog();
    }
}
