/*
 * Collects lobby banner entries from either a binary packet or a comma-separated string, makes
 * sure each entry's image is downloaded, and hands entries one at a time to registered view
 * callbacks. Parsed entries wait in a dictionary keyed by image URL until their download finishes
 * or fails. Once that dictionary is empty, finished entries sit in a list, and openViewBanner
 * either reads the next one or opens the banner dialog when no view callback is registered.
 * Limited-time and like-type entries also become the permanent entry, which a per-frame update
 * counts down and pushes to the permanent-button callbacks.
 */
using System;
using System.Collections.Generic;
using UITools;
using Utility;
using Utility.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Lobby
{
    public class Banner
    {
        #region 所需變數/property...
        /// <summary>
        /// One-shot flag set by openPermanentData so the next getNextData call returns the
        /// permanent entry instead of taking one from the list.
        /// </summary>
        private bool m_bOpenPermanentData = false;
        /// <summary>
        /// Seconds accumulated by doUpdata since the limited-time countdown started; reset to zero
        /// when the countdown expires.
        /// </summary>
        private float m_fTimer = 0.0f;
        private static Banner m_banner = null;

        /// <summary>
        /// Created lazily on first access; doDestroy nulls it, so the next access builds a fresh
        /// instance with empty collections and no callbacks.
        /// </summary>
        public static Banner _instance { get { if (m_banner == null) { m_banner = new Banner(); } return m_banner; } }
        /// <summary>
        /// Subfolder given to the download manager both when checking for a cached image and when
        /// loading one, so the check and the load refer to the same location.
        /// </summary>
        private const string SUBFOLDER = "Banner";

        public enum EBannerDataType
        {
            ADVERTISING = 0,//廣告
            STOREDVALUE = 1,//儲值
            FREE_GIFTCODES = 2,//免費序號
            LIMITED_TIME = 3,//限時優惠
            FB_BINDING = 4,//facebook
            FB_PRESS_LIKE = 5,//喜歡
        }

        /// <summary>
        /// One banner entry; m_texture stays null until readCallback fills it just before the entry
        /// is handed to the view callbacks.
        /// </summary>
        public class BannerDataFormat
        {
            public EBannerDataType m_eType = EBannerDataType.ADVERTISING;
            public Texture m_texture = null;
            public string m_sImageUrl = string.Empty;
            public string m_sParameter = string.Empty;
            /// <summary>
            /// Countdown length in seconds; nonzero only for LIMITED_TIME entries, because both
            /// receive methods read it only for that type.
            /// </summary>
            public int m_iTimeLeft = 0;
            public int m_iTiming = 0;
            public string m_sTiming= string.Empty;
            public EBannerDataType _eType { get { return m_eType; } }
            public Texture _texture { get { return m_texture; } }
            public string _sImageUrl { get { return m_sImageUrl; } }
            public string _sParameter { get { return m_sParameter; } }
            public int _iTimeLeft { get { return m_iTimeLeft; } }
            public int _iTiming {
                get { return m_iTiming; }
                // Setting the elapsed seconds also rebuilds the mm:ss text of the time remaining,
                // e.g. time left 125 and timing 5 give 120 seconds, 2 minutes 0 seconds, "02:00".
                set {
                    m_iTiming = value;
                    int iSecond = m_iTimeLeft - m_iTiming;
                    int iMin = iSecond / 60;
                    int iSec = iSecond % 60;
                    m_sTiming = iMin.ToString().PadLeft(2,'0')+":"+ iSec.ToString().PadLeft(2, '0');
                }
            }
            public string _sTiming
            {
                get { return m_sTiming; }
            }
            public BannerDataFormat(EBannerDataType eType,string sImageUrl, string sParameter,int iTimeLeft)
            {
                m_eType = eType;
                m_sImageUrl = sImageUrl;
                m_sParameter = sParameter;
                m_iTimeLeft = iTimeLeft;
                // Goes through the property so m_sTiming starts as the full countdown, e.g. 90
                // seconds gives "01:30".
                _iTiming = 0;
            }
        }

        public delegate void DELEGATE_RECEVIE_BANNER_DATA(BannerDataFormat data);
        private List<BannerDataFormat> m_listBannerdataFormat;
        /// <summary>
        /// Entry whose image is being read for display; while it is set, openViewBanner does not
        /// start another read, and readCallback clears it after a successful read.
        /// </summary>
        private BannerDataFormat m_tempBannerdataFormat;
        /// <summary>
        /// Entries whose image download has not finished yet, keyed by image URL; this dictionary
        /// becoming empty is what triggers openViewBanner.
        /// </summary>
        private Dictionary<string, BannerDataFormat> m_dictionaryWaitDownloadBannerData;
        private DELEGATE_RECEVIE_BANNER_DATA m_delegateBannerView;
        private DELEGATE_RECEVIE_BANNER_DATA m_delegateBannerPermanentButton;
        /// <summary>
        /// Latest LIMITED_TIME or FB_PRESS_LIKE entry taken from the list; becomes null when a
        /// limited-time countdown runs out.
        /// </summary>
        private BannerDataFormat m_PermanentData;
        #endregion
        private Banner()
        {
            m_listBannerdataFormat = new List<BannerDataFormat>();
            m_dictionaryWaitDownloadBannerData = new Dictionary<string, BannerDataFormat>();
        }

        public static void doDestroy()
        {
            if (m_banner!=null)
            { 
                m_banner.m_listBannerdataFormat.Clear();
                // Unregistering the per-frame countdown keeps doUpdata from running on the
                // discarded instance.
                CCoroutine.getInstance().removeUpdateDelegate(m_banner.doUpdata);
                m_banner = null; 
            }
        }

        public void addDelegateBannerView(DELEGATE_RECEVIE_BANNER_DATA delegateData)
        {
            if (m_delegateBannerView == null)
            {
                m_delegateBannerView = delegateData;
            }
            else
            {
                // Removing before adding keeps the same callback from being registered twice.
                m_delegateBannerView -= delegateData;
                m_delegateBannerView += delegateData;
            }
            // Registering a view immediately reads the next entry's image, if there is one, so a
            // newly opened view gets a banner without a call to openViewBanner.
            readImage(getNextData());
        }
        public void removeDelegateBannerView(DELEGATE_RECEVIE_BANNER_DATA delegateData)
        {
            m_delegateBannerView -= delegateData;
        }

        public void addDelegateBannerUpdata(DELEGATE_RECEVIE_BANNER_DATA delegateData)
        {
            if (m_delegateBannerPermanentButton == null)
            {
                m_delegateBannerPermanentButton = delegateData;
            }
            else
            {
                m_delegateBannerPermanentButton += delegateData;
            }
            // All registered permanent-button callbacks are invoked right away with the current
            // permanent entry, which is null when none has been taken yet or its countdown has
            // expired.
            m_delegateBannerPermanentButton(m_PermanentData);
        }

        public void removeDelegateBannerUpdata(DELEGATE_RECEVIE_BANNER_DATA delegateData)
        {
            m_delegateBannerPermanentButton -= delegateData;
        }

        public bool isNextData()
        {
            bool bResult = m_listBannerdataFormat.Count == 0 ? false : true;

            return bResult;
        }

        /// <summary>
        /// byteArray格式
        /// 
        /// 1(type),字串("Banner/banner_1.png"),字串(網址),int(限時優惠才有數字其他為0),
        /// 1,字串("Banner/banner_2.png"),字串(網址),0,
        /// 
        /// </summary>
        /// <param name="bytearrayData"></param>
        public void receive(ByteArray bytearrayData)
        {
            // A packet of three bytes or fewer is treated as carrying no entries.
            if (bytearrayData.Count > 3)
            {
                // The first two bytes are skipped; entries start at offset 2.
                bytearrayData.position = 2;

                EBannerDataType eType = EBannerDataType.ADVERTISING;
                string sImageUrl = string.Empty;
                string sParameter = string.Empty;
                int iTimeLeft = 0;
                BannerDataFormat tempData;

                // The loop ends only when the read position lands exactly on the packet length, so
                // the entries must fill the rest of the packet.
                do
                {
                    // Each entry is a one-byte type, two strings read by readStringByLength (image
                    // URL, then parameter) and, only for LIMITED_TIME, a three-byte time left.
                    eType = (EBannerDataType)bytearrayData.readInt(1);
                    sImageUrl = bytearrayData.readStringByLength();
                    sParameter = bytearrayData.readStringByLength();
                    if (eType == EBannerDataType.LIMITED_TIME)
                    {
                        iTimeLeft = bytearrayData.readInt(3);
                    }
                    else
                    {
                        iTimeLeft = 0;
                    }
                    tempData = new BannerDataFormat(eType, sImageUrl, sParameter, iTimeLeft);
                    setBannerDataAndDownLoadImage(tempData);

                } while (bytearrayData.Count != bytearrayData.position);
            }

        }
        /// <summary>
        ///  1,圖片1.png,網址,1234_2222_4567,2,圖片3.png,網址,null
        /// </summary>
        /// <param name="sReadData"></param>
        public void receive(string[] sArrReadData)
        {
            // Only the second element is parsed; it holds all entries as one comma-separated list.
            if (sArrReadData.Length >= 2)
            {
                string[] sSplit = sArrReadData[1].Split(',');
                int iTempType = 0;
                string sImageUrl = string.Empty;
                string sParameter = string.Empty;
                int iTempTimeLeft = 0;
                int i = 0;
                do
                {
                    // A field that is not an integer ends parsing. For example,
                    // "3,a.png,p,120,0,b.png,q" yields a LIMITED_TIME entry with 120 seconds and
                    // then an ADVERTISING entry, after which the index reaches the end.
                    if ( int.TryParse( sSplit[i], out iTempType ) )
                    {
                        ++i;
                        EBannerDataType eType = (EBannerDataType)iTempType;
                        sImageUrl = sSplit[i];
                        ++i;
                        sParameter = sSplit[i];
                        ++i;
                        if (eType == EBannerDataType.LIMITED_TIME)
                        {
                            // A time value that fails to parse leaves iTempTimeLeft at 0, since
                            // TryParse sets its out value to zero on failure; the index still
                            // advances past the field.
                            bool bResult = int.TryParse( sSplit[i], out iTempTimeLeft );
                            ++i;
                        }
                        else
                        {
                            iTempTimeLeft = 0;
                        }
                        BannerDataFormat tempData = new BannerDataFormat( eType, sImageUrl, sParameter, iTempTimeLeft );
                        setBannerDataAndDownLoadImage( tempData );
                    }
                    else
                    {
                        break;
                    }
                } while (i < sSplit.Length);//檢查到無法Parse或是到最後一筆結束
            }
        }

        public void openPermanentData()
        {
            // Makes the next getNextData call return the permanent entry, then asks openViewBanner
            // to display it.
            m_bOpenPermanentData = true;
            openViewBanner();
        }

        private BannerDataFormat getNextData()
        {
            BannerDataFormat tempData = null;
            // The permanent-entry request takes priority over the list and removes nothing from
            // it.
            if (m_bOpenPermanentData)
            {
                m_bOpenPermanentData = false;
                tempData = m_PermanentData;
            }
            else
            if (m_listBannerdataFormat.Count != 0)
            {
                tempData = m_listBannerdataFormat[0];
                m_listBannerdataFormat.RemoveAt(0);
                // Taking a LIMITED_TIME or FB_PRESS_LIKE entry replaces the permanent entry. Only
                // LIMITED_TIME starts the per-frame countdown, and the permanent-button callbacks
                // are told of the change.
                if (tempData.m_eType == EBannerDataType.LIMITED_TIME || tempData.m_eType == EBannerDataType.FB_PRESS_LIKE)
                {
                    m_PermanentData = tempData;
                    if (tempData.m_eType == EBannerDataType.LIMITED_TIME)
                    {
                        CCoroutine.getInstance().addUpdateDelegate(doUpdata);
                    }
                    if (m_delegateBannerPermanentButton != null)
                    {

                        m_delegateBannerPermanentButton(m_PermanentData);
                    }
                }
            }
            // Null when the list is empty and no permanent entry was requested; readImage does
            // nothing with null.
            return tempData;
        }

        private void doUpdata()
        {
            m_fTimer += Time.deltaTime;

            // Acts only when a new whole second has passed. For example, a timer of 30.4 with
            // _iTiming 29 sets _iTiming to 30, so callbacks fire once per second rather than every
            // frame.
            if (m_PermanentData._iTiming < Mathf.FloorToInt(m_fTimer))
            {
                m_PermanentData._iTiming = Mathf.FloorToInt(m_fTimer);
                // Expires once the elapsed seconds exceed the time left, e.g. 91 > 90; the
                // callbacks below then receive null, so listeners see that the entry is gone.
                if (m_PermanentData._iTiming > m_PermanentData.m_iTimeLeft)
                {
                    m_PermanentData = null;
                    CCoroutine.getInstance().removeUpdateDelegate(doUpdata);
                    m_fTimer = 0;
                }
                if (m_delegateBannerPermanentButton != null)
                {
                    m_delegateBannerPermanentButton(m_PermanentData);
                }
            }
        }

        private void setBannerDataAndDownLoadImage(BannerDataFormat data)
        {
            addDownloadBannerData(data);
            downloadImage(data);
        }

        private void addDownloadBannerData(BannerDataFormat data)
        {
            // An entry whose image URL is already waiting is not added again; the first entry with
            // that URL stays.
            if (m_dictionaryWaitDownloadBannerData.ContainsKey(data.m_sImageUrl) == false)
            {
                m_dictionaryWaitDownloadBannerData.Add(data.m_sImageUrl, data);
            }
        }

        private void downloadImage(BannerDataFormat data)
        {

            // An image already on disk skips the download and its entry moves to the list at once.
            // This can open the banner before later entries of the same receive call are parsed.
            if (CDownloadFileManager.getInstance().checkFileDoenload(data._sImageUrl, SUBFOLDER))
            {
                setListDataAndOpenBanner(data._sImageUrl);
            }
            else
            {
                CDownloadData cData = new CDownloadData(data._sImageUrl, SUBFOLDER, ThreadPriority.Low, false);
                cData._replyResult = DownloadCallback;
                CExcutionStatusManager._Instance.addData(cData, CExcutionStatusManager.ESceneType.OTHER );
            }
        }

        private void readImage(BannerDataFormat data)
        {
            if (data != null)
            {
                m_tempBannerdataFormat = data;
                // The image is loaded through the same download request type, this time with
                // readCallback, which attaches the texture.
                CDownloadData cData = new CDownloadData(data._sImageUrl, SUBFOLDER, ThreadPriority.Low, false);
                cData._replyResult = readCallback;
                CExcutionStatusManager._Instance.addData(cData, CExcutionStatusManager.ESceneType.OTHER);
            }
        }

        private void DownloadCallback(ADataConverterPackage<CDownloadData.DataStructure, WWW>.Data data)
        {
            if (String.IsNullOrEmpty(data.m_sError) == true)
            {
                // setListData only moves an entry if this file name matches the image URL the
                // entry was stored under.
                setListDataAndOpenBanner(data.m_result.m_sFileName);
            }
            else
            {
                // A failed entry is dropped from the waiting set rather than listed. If it was the
                // last one waiting and other entries are listed, the banner opens now.
                m_dictionaryWaitDownloadBannerData.Remove(data.m_result.m_sFileName);
                if (isDownloadAllBannerDataOk() && isNextData())
                {
                    openViewBanner();
                }
            }
        }

        private void setListDataAndOpenBanner(string sUrl)
        {
            setListData(sUrl);
            if (isDownloadAllBannerDataOk())
            {
                openViewBanner();
            }
        }

        private void setListData(string sName)
        {
            // Names that are not waiting are ignored, so a second completion for the same URL adds
            // nothing.
            if (m_dictionaryWaitDownloadBannerData.ContainsKey(sName))
            {
                BannerDataFormat temp = m_dictionaryWaitDownloadBannerData[sName];
                bool bResult = m_dictionaryWaitDownloadBannerData.Remove(sName);
                m_listBannerdataFormat.Add(temp);
            }
        }

        private bool isDownloadAllBannerDataOk()
        {
            bool bResult = true;
            // All downloads have finished or failed once nothing is waiting.
            if (m_dictionaryWaitDownloadBannerData.Count != 0)
            {
                bResult = false;
            }
            return bResult;
        }

        public void openViewBanner()
        {
            bool bResult = false;
            // With a view registered, the next image is read only if none is being read right now;
            // with no view registered, the banner dialog is opened instead.
            if (m_delegateBannerView != null)
            {
                if (m_delegateBannerView.GetInvocationList().Length != 0)
                {
                    bResult = true;
                }
            }
            if (bResult)
            {
                if (m_tempBannerdataFormat == null)
                {
                    readImage(getNextData());
                }
                
                
            }
            else
            {
                DlgInfo dlginfo = DialogViewSetUp.openBanner();
            }
        }

        private void readCallback(ADataConverterPackage<CDownloadData.DataStructure, WWW>.Data data)
        {
            if (String.IsNullOrEmpty(data.m_sError) == true)
            {
                // The texture is attached to the entry before the view callbacks receive it;
                // clearing the entry afterwards lets openViewBanner read the next one.
                m_tempBannerdataFormat.m_texture = data.m_result.m_www.texture;
                if (m_delegateBannerView != null)
                {
                    m_delegateBannerView(m_tempBannerdataFormat);
                }
                m_tempBannerdataFormat = null;
            }

        }
    }
}
