/*
 * Drives one scrolling column of slot cells as a per-tick state machine. setRun starts it from
 * IDLE, and it then passes through DELAY, a short upward TURNBACK, accelerating RUN, READYTOSTOP,
 * STOP and a damped SHOCK bounce before returning to IDLE and calling the owning CBarManager's
 * onBarStop. The offset m_fCurrentHead lays out m_iUnitConut+1 cells one m_iHeight apart. Each
 * time it drops to zero or below, it is lifted by one height and m_aryIndex is rotated, so the
 * bottom cell is reused at the top with a new icon. That icon comes from the next, random and pre
 * arrays if set, otherwise a random pick, and from the target array while stopping. An optional
 * RawImage with a scrolling UV rect can be shown in place of the cells while spinning.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace Public
{
    ///////////////////////////////////////
    ///bar的單元
    ///////////////////////////////////////
    public class CBarUnit : MonoBehaviour
    {
        public delegate void VoidDelegate();
        //遊戲阿停止
        public event VoidDelegate m_funOnStop;

        //停止時點
        public event VoidDelegate m_funOnTouchGround;


        //格子物件
        public GameObject m_prefabsSlotUnit;
        //格子數
        public int m_iUnitConut;
        //寬度
        public int m_iWidth;
        //高度
        public int m_iHeight;
        //是否以時間停止
        public bool m_bStopbyTime;
        //停止時間
        public float m_fStopTime;
        //延遲轉動時間
        public float m_fDelayTime;
        //延遲自動停止偵數
        public int m_iAutoStopTick = 75;
        //回轉力道
        public float m_fPowerUp = 0.8f;
        //加速力道
        public float m_fSpeedUp = 1.5F;
        //減速力道
        public float m_fSlowDown = 0.7f;
        //轉動力道
        public float m_fRunSpeed = 50f;
        /// <summary>
        /// Angle step, in radians, added to the cosine angle on each SHOCK tick; larger values make
        /// the bounce change direction faster.
        /// </summary>
        public float m_fPowerDown = 0.8F;


        //目前步驟
        [SerializeField]
        protected ESTATE m_eStep = ESTATE.IDLE;
        //存其他元件位置
        [SerializeField]
        protected List<CSlotUnit> m_listSlotUnit = new List<CSlotUnit>();
        //把控主體
        protected CBarManager m_Mother;
        //計時偵數
        protected int m_iTickTime;
        //結束數量
        protected int m_iEndCount;
        //準備階段計數器
        protected int m_iPreCount;
        //加速轉動計數器
        protected int m_iNextCount;
        //轉動時計數器
        protected int m_iRanCount;
        //準備停止圖片陣列
        protected int[] m_aryipreTarget;
        //轉動時圖片陣列
        protected int[] m_aryiRanTarget;
        //加速轉動圖片陣列
        protected int[] m_aryinextTarget;
        //目標陣列
        protected int[] m_aryiTarget;
        //紀錄轉動時的順序
        protected int[] m_aryIndex;
        ///////////////////////////////
        //是否反轉
        private bool m_bTurnBack;
        //讀取完成內盤陣列
        private bool m_bGetTarget;
        //讀取自完成外盤陣列
        private bool m_bGetPreTarget;
        //讀取完成內盤陣列
        private bool m_bGetNextTarget;
        //讀取完成內轉陣列
        private bool m_bGetRanTarget;

        ///////////////////////////////////////////////////////
        //位置
        [SerializeField]
        private float m_fCurrentHead = 0f;
        //目前速度
        private float m_fCurrentSpeed = 1.0f;
        //停止阻尼
        private float m_fStopDegree;
        //停留計時器
        private float m_fStopTimer;
        //移動位置
        private Vector3 m_v3FixPos = new Vector3(0, 0, 0);

        //發送定時計時器
        private float m_fDelayTimeTag;

        /// <summary>
        /// Created by InitBlur from m_objBlur; ChangeBlurSpr and RunBlur use it, so they need
        /// m_objBlur to have been set when init ran.
        /// </summary>
        private RawImage m_BlurImage;
        //是要不要轉動模糊
        private bool m_bRunBluring = false;

        private float m_fBlurUVRect_Y = 0.0f;
        /// <summary>
        /// UV height is 1 / m_fTiling, so with the default tiling of 5 the image shows a fifth of
        /// the texture's height.
        /// </summary>
        private float m_fBlurUVRect_H;
        [SerializeField]
        [Range(0, 33)]
        private float m_fTiling = 5.0f;
        [SerializeField]
        private float m_fBlurSpeed = 1.1f;
        private Texture m_texRunBlur;

        [SerializeField]
        [Header("轉動模糊設定")]
        private bool m_bRunBlur = false;
        [SerializeField]
        private Sprite m_sprRunBlur;
        [SerializeField]
        private GameObject m_objBlur;
        ////////////////////////////////////

        public bool m_bChangeWhenShock = false;
        /// <summary>
        /// Toggles during SHOCK so the spare cell's icon is swapped only once each time the bounce
        /// crosses zero.
        /// </summary>
        private bool _bChangeWhenShock = true;
        /// <summary>
        /// Set once the blur image reaches y 0, and keeps the UV scrolling after m_bRunBluring is
        /// cleared, until updateStop resets it.
        /// </summary>
        private bool bBlurRun = false;
        //待機、延遲、回轉、轉動、準備停止、停止、震動
        public enum ESTATE
        {
            IDLE, DELAY, TURNBACK, RUN, READYTOSTOP, STOP, SHOCK,
        };
        //初始化
        public virtual void init(CBarManager _Mother, Sprite[] arySName, Sprite[] arySBlurName = null)
        {
            // The texture must be taken before InitBlur, which hands it to the new RawImage;
            // without a sprite, blur is switched off.
            if (null == m_sprRunBlur)       m_bRunBlur = false;
            else                            m_texRunBlur = m_sprRunBlur.texture;
            if (null != m_objBlur)          InitBlur();
            m_Mother = _Mother;
            // One extra cell is built so a cell can leave at the bottom and be recycled at the
            // top; m_aryIndex maps screen positions to list entries and starts as identity.
            m_aryIndex = new int[m_iUnitConut + 1];

            for (int i = 0; i < m_iUnitConut + 1; ++i)
            {
                GameObject Obj = (GameObject)Instantiate(m_prefabsSlotUnit);
                CSlotUnit Unit = Obj.GetComponent<CSlotUnit>();
                Unit.init(m_iWidth, m_iHeight, arySName, arySBlurName);
                Unit._Trans.SetParent(transform);
                // With height 100 and three units, cells start at y 0, -100, -200 and -300.
                Unit._Trans.localPosition = new Vector3(0, -i * m_iHeight, 0);
                Unit._Trans.localScale = new Vector3(1, 1, 1);
                Unit.name = i.ToString();
                m_listSlotUnit.Add(Unit);
                m_aryIndex[i] = i;
            }
        }
        //替轉動換模糊貼圖
        public void ChangeBlurSpr(Sprite _sprBlur,bool _bBlur=true)
        {
            // A null sprite changes nothing, not even the blur flag.
            if (null != _sprBlur)
            {
                m_sprRunBlur = _sprBlur;
                m_texRunBlur = _sprBlur.texture;
                m_BlurImage.texture = m_texRunBlur;
                m_bRunBlur = _bBlur;
            }
        }
        //初始化模糊
        private void InitBlur()
        {
            // Integer Random.Range excludes 1000, so the starting offset is one of 0.00 to 9.99.
            m_fBlurUVRect_H = 1.0f / m_fTiling;
            m_fBlurUVRect_Y = UnityEngine.Random.Range(0, 1000) * 0.01f;
            m_BlurImage = ((GameObject)Instantiate(m_objBlur)).GetComponent<RawImage>();
            // The image covers the visible cells and starts one cell height above them; RunBlur
            // slides it down to y 0.
            m_BlurImage.rectTransform.sizeDelta = new Vector2(m_iWidth, m_iUnitConut * m_iHeight);
            m_BlurImage.transform.SetParent(transform);
            m_BlurImage.transform.localPosition = new Vector3(0, m_iHeight, 0);
            m_BlurImage.transform.localScale = new Vector3(1, 1, 1);
            m_BlurImage.texture = m_texRunBlur;
            m_BlurImage.uvRect = new Rect(0, m_fBlurUVRect_Y, 1, m_fBlurUVRect_H);
        }
        //獲取轉換後位置
        public int getIndex(int index)
        {
            // Turns a screen position (0 = top) into a list index, clamped to the list's range.
            return Mathf.Clamp(m_aryIndex[index], 0, m_iUnitConut);
        }
        //判斷轉動中
        public bool isRun()
        {
            return (m_eStep != ESTATE.IDLE);
        }
        //回去slotunit   格子
        public CSlotUnit getSlotUnit(int index)
        {
            return m_listSlotUnit[index];
        }
        //設定執行圖案
        public void setOneRun(int ITarget)
        {
            int[] ary = { ITarget };
            setRun(ary);
        }
        /// <summary>
        /// 隨機
        /// </summary>
        public void setRandom()
        {
            for (int i = 0; i < m_listSlotUnit.Count; i++)
                m_listSlotUnit[i].setIcon(getRandomPic());
        }

        //////////////////////////////////////////////
        public void setDisable(int index)
        {
            // index is a screen position, so it is mapped through getIndex.
            m_listSlotUnit[getIndex(index)].setEnable(false);
        }
        //設定可視性
        public void SetUnitEnable(bool b)
        {
            for (int i = 0; i < m_listSlotUnit.Count; ++i)
                m_listSlotUnit[i].setEnable(b);
        }
        public void SetTouchGround(VoidDelegate _OnTouchGroundEvent)
        {
            // Plain assignment replaces every handler already subscribed.
            m_funOnTouchGround = _OnTouchGroundEvent;
        }
        //設定隨機停止圖片陣列
        public virtual void setRanTarget(int[] aryIRanTarget)
        {
            // A null array is ignored; a set one is read from its last element back during RUN,
            // and using it up calls setStop.
            if (aryIRanTarget != null)
            {
                m_aryiRanTarget = aryIRanTarget;
                m_bGetRanTarget = true;
            }
        }
        //設定加速停止圖片陣列
        public virtual void setNextTarget(int[] aryINextTarget)
        {
            // Used during RUN before the random array, read from index m_iUnitConut-1 downward.
            if (aryINextTarget != null)
            {
                m_aryinextTarget = aryINextTarget;
                m_bGetNextTarget = true;
            }
        }
        //設定準備停止圖片陣列
        public virtual void setPreTarget(int[] aryIpreTarget)
        {
            if (aryIpreTarget != null)
            {
                m_aryipreTarget = aryIpreTarget;
                m_bGetPreTarget = true;
            }
        }
        //設定停止圖片陣列
        public virtual void setTarget(int[] aryITarget)
        {
            // The flag is set even for null, keeping the previous targets; RUN needs it before it
            // will call setStop.
            if (aryITarget != null) m_aryiTarget = aryITarget;
            m_bGetTarget = true;
        }

        public virtual void setRun()
        {
            // Clearing the target flag keeps RUN spinning until targets arrive; the delay is
            // re-armed on every call, but the state only changes from IDLE.
            m_fDelayTimeTag = m_fDelayTime;
            m_bGetTarget = false;
            if (m_eStep == ESTATE.IDLE)
                setStep(ESTATE.DELAY);
        }
        public virtual void setRun(int[] aryITarget)
        {
            m_fDelayTimeTag = m_fDelayTime;
            if (aryITarget != null) m_aryiTarget = aryITarget;
            m_bGetTarget = true;
            if (m_eStep == ESTATE.IDLE)
                setStep(ESTATE.DELAY);
        }
        public virtual void setStop()
        {
            if (m_eStep == ESTATE.RUN)
                setStep(ESTATE.READYTOSTOP);
        }
        public virtual void setStrongStop()
        {
            // STOP skips the remaining pre and target icons and only lets the head fall to zero.
            if ((m_eStep == ESTATE.RUN) ||
                (m_eStep == ESTATE.READYTOSTOP))
                setStep(ESTATE.STOP);
        }
        public virtual void ResetAssign(int[] aryITarget)
        {
            // Places icons instantly: position i gets aryITarget[m_iUnitConut - 1 - i], so with 3
            // units the top cell gets element 2.
            m_iEndCount = 0;
            m_aryiTarget = aryITarget;
            for (int i = 0; i < m_iUnitConut; ++i)
            {
                changeIcon(i, true, false, false, false);
            }
        }
        public virtual void tick()
        {
            // DELAY counts Time.deltaTime, while the other states move a fixed amount per call.
            switch (m_eStep)
            {
                case ESTATE.IDLE:
                    break;
                case ESTATE.DELAY:
                    if (m_fDelayTimeTag > 0)
                        m_fDelayTimeTag -= Time.deltaTime;
                    else
                        setStep(ESTATE.TURNBACK);
                    break;
                case ESTATE.TURNBACK:
                    updateTurnBack();
                    break;
                case ESTATE.RUN:
                    updateRun();
                    break;
                case ESTATE.READYTOSTOP:
                    updateReadyToStop();
                    break;
                case ESTATE.STOP:
                    updateStop();
                    break;
                case ESTATE.SHOCK:
                    updateShock();
                    break;
            }
        }
        //設定步驟
        protected void setStep(ESTATE eStep)
        {
            m_eStep = eStep;
            // Resetting the tick count on every transition makes the RUN frame count start when
            // RUN begins.
            m_iTickTime = 0;
            switch (m_eStep)
            {
                case ESTATE.IDLE:
                    break;
                case ESTATE.TURNBACK:
                    // Speed restarts at 1 so the upward kick grows geometrically from there.
                    m_fCurrentSpeed = 1;
                    m_bTurnBack = false;                   
                    break;
                case ESTATE.RUN:
                    m_iNextCount = 0;
                    m_iRanCount = 0;
                    break;
                case ESTATE.READYTOSTOP:
                    m_iEndCount = 0;
                    m_iPreCount = 0;
                    break;
                case ESTATE.STOP:
                    playStopSound();
                    break;
                case ESTATE.SHOCK:
                    m_fStopDegree = 0;

                    break;
            }
        }
        //撥放停止音效
        protected virtual void playStopSound()
        {
            if (m_funOnStop != null)
                m_funOnStop();
        }
        //換圖片
        protected virtual void changeIcon(int iUnitIndex, bool bEnd, bool _bPre = false, bool _bNext = false, bool _bRan = false)
        {
            // Pre, next and random arrays are checked in that order; a set flag with a null array
            // falls through to a random icon, which also turns blur on when m_bRunBlur is set.
            if (!bEnd)
            {//不為終止
                if (_bPre && m_aryipreTarget != null)
                {//轉到此判斷
                    m_listSlotUnit[getIndex(iUnitIndex)].setIcon(m_aryipreTarget[m_iUnitConut - m_iPreCount - 1]);
                    ++m_iPreCount;
                }
                else if (_bNext && m_aryinextTarget != null)
                {//轉到此判斷
                    m_listSlotUnit[getIndex(iUnitIndex)].setIcon(m_aryinextTarget[m_iUnitConut - m_iNextCount - 1]);
                    ++m_iNextCount;
                }
                else if (_bRan && m_aryiRanTarget != null)
                {//轉到此判斷
                    m_listSlotUnit[getIndex(iUnitIndex)].setIcon(m_aryiRanTarget[m_aryiRanTarget.Length - m_iRanCount - 1]);
                    ++m_iRanCount;
                }
                else
                {//皆不是
                    m_bRunBluring = m_bRunBlur;
                    m_listSlotUnit[getIndex(iUnitIndex)].setIcon(getRandomPic());
                }
            }
            else
            {//為終止
                m_bRunBluring = false;
                if (m_bRunBlur)
                {
                    // Shows every position except the spare, so real icons replace the blur.
                    for (int i = 0; i < m_listSlotUnit.Count-1; ++i)
                        m_listSlotUnit[getIndex(i)].setEnable(true);
                }
                // The first cell filled ends up furthest down, so targets are read backwards: for
                // 3 units and {a,b,c} the top cell gets c, then b, then a, leaving a, b, c from
                // top to bottom.
                m_listSlotUnit[getIndex(iUnitIndex)].setIcon(m_aryiTarget[m_iUnitConut - m_iEndCount - 1]);
                ++m_iEndCount;
            }
        }
        //獲取隨機圖片
        protected virtual int getRandomPic()
        {
            return UnityEngine.Random.Range(0, m_Mother.m_arySprite.Length);
        }
        //結束
        protected virtual void onFinish()
        {
            // IDLE is set before notifying the manager, so isRun already reports false inside
            // onBarStop.
            setStep(ESTATE.IDLE);
            m_Mother.onBarStop();
        }

        /// <summary>
        /// While rising, speed is multiplied by m_fSpeedUp and added to the head until it reaches
        /// m_fPowerUp; then the head falls at that speed. With speed 1, m_fSpeedUp 1.5 and
        /// m_fPowerUp 0.8, one tick lifts it to 1.5, the next marks the turn, the next drops it to
        /// 0, and the next enters RUN.
        /// </summary>
        private void updateTurnBack()
        {
            if (!m_bTurnBack)
            {//向上移動
                if (m_fCurrentHead < m_fPowerUp)
                {
                    m_fCurrentSpeed *= m_fSpeedUp;
                    m_fCurrentHead += m_fCurrentSpeed;
                    fixPositioning();
                }
                else
                {
                    m_bTurnBack = true;
                }
            }
            else
            {
                if (m_fCurrentHead > 0)
                {
                    m_fCurrentHead -= m_fCurrentSpeed;
                    fixPositioning();
                }
                else
                {
                    setStep(ESTATE.RUN);
                }
            }
        }
        private void updateRun()
        {
            //旋轉停止
            if (m_bStopbyTime)
            {
                // The timer resets only once a target is present, so a late target stops the
                // column on the first tick after it arrives.
                if (m_fStopTimer < m_fStopTime)
                    m_fStopTimer += Time.deltaTime;
                else
                {//根據時間停止轉動
                    if (m_bGetTarget) { setStop(); m_fStopTimer = 0; }
                }
            }
            else
            {//根據偵數停止轉動
                // A negative m_iAutoStopTick disables frame-count stopping.
                if (m_iAutoStopTick >= 0)
                {
                    ++m_iTickTime;
                    if (m_iTickTime >= m_iAutoStopTick && m_bGetTarget) setStop();
                }
            }
            // Speed grows geometrically up to m_fRunSpeed; READYTOSTOP and STOP reuse it
            // unchanged.
            m_fCurrentSpeed *= m_fSpeedUp;
            if (m_fCurrentSpeed > m_fRunSpeed)
                m_fCurrentSpeed = m_fRunSpeed;
            m_fCurrentHead -= m_fCurrentSpeed;
            // Lifting the head by one cell and rotating positions brings the spare bottom cell
            // back at the top.
            if (m_fCurrentHead <= 0)
            {
                m_fCurrentHead += m_iHeight;
                fixListIndex();
                if (m_bGetNextTarget)
                {//判斷取得加速轉動陣列
                    changeIcon(0, false, false, true, false);
                    if (m_iNextCount >= m_aryinextTarget.Length)
                    {//圖像改完 設為false
                        m_bGetNextTarget = false;
                        m_iNextCount = 0;
                    }
                }
                else if (m_bGetRanTarget)
                {//判斷取得隨機轉動陣列
                    changeIcon(0, false, false, false, true);
                    if (m_iRanCount >= m_aryiRanTarget.Length)
                    {//圖像改完 設為false
                        m_bGetRanTarget = false;
                        setStop();
                    }
                }
                else
                {//均未取得者
                    changeIcon(0, false, false, false, false);
                }
            }
            fixPositioning();
        }

        //準備停止
        private void updateReadyToStop()
        {
            m_fCurrentHead -= m_fCurrentSpeed;
            if (m_fCurrentHead <= 0)
            {
                m_fCurrentHead += m_iHeight;
                fixListIndex();
                if (m_bGetPreTarget)
                {
                    changeIcon(0, false, true, false, false);
                    if (m_iPreCount >= m_aryipreTarget.Length)
                    {//圖像改完 設為false
                        m_bGetPreTarget = false;
                        // Left at Length-1 because the SHOCK icon swap reads pre icons relative to
                        // this count.
                        m_iPreCount = m_aryipreTarget.Length - 1;
                    }
                }
                else
                {
                    changeIcon(0, true);
                    // STOP begins once every target element has been placed.
                    if (m_iEndCount >= m_aryiTarget.Length)
                    {
                        setStep(ESTATE.STOP);
                    }
                }
            }
            fixPositioning();
        }
        //停止
        private void updateStop()
        {
            // No more wrapping here: the head falls until it touches 0, so the placed targets line
            // up.
            m_fCurrentHead -= m_fCurrentSpeed;

            if (m_fCurrentHead <= 0)
            {
                if (m_funOnTouchGround != null) m_funOnTouchGround();
                if (m_bRunBlur)
                {
                    SetUnitEnable(true);
                    bBlurRun = false;
                }
                setStep(ESTATE.SHOCK);
            }
           
            fixPositioning();
        }
        private void updateShock()
        {
            // Amplitude shrinks by m_fSlowDown each tick, and head = -amplitude * cos(angle).
            // Entering at speed 50 with 0.7 gives a head of -35, then about -17.1 (24.5 * cos
            // 0.8); the amplitude drops below 1 on the 11th tick, and the column finishes.
            m_fCurrentSpeed *= m_fSlowDown;
            if (m_fCurrentSpeed < 1)
            {
                m_fCurrentHead = 0;
                fixPositioning();
                if (m_bRunBlur)
                {
                    // The blur image returns to its start one cell above, ready for the next spin.
                    if(null != m_BlurImage) m_BlurImage.rectTransform.localPosition = new Vector3(0, m_iHeight, 0);
                }
                onFinish();
            }
            else
            {
                m_fCurrentHead = -m_fCurrentSpeed * Mathf.Cos(m_fStopDegree);
                m_fStopDegree += m_fPowerDown;
                fixPositioningShock();
            }
        }
        private void fixPositioningShock()
        {
            for (int i = 0; i < m_listSlotUnit.Count; ++i)
            {
                if (i == m_listSlotUnit.Count - 1)
                {
                    // Below zero, the spare is moved above the top cell and may take a next-array
                    // icon; decrementing m_iNextCount keeps the counter unchanged.
                    if (m_fCurrentHead < 0)
                    {
                        m_v3FixPos.y = m_fCurrentHead + m_iHeight;
                        if (m_bChangeWhenShock && _bChangeWhenShock)
                        {
                            changeIcon(i, false, false, true);
                            --m_iNextCount;
                            _bChangeWhenShock = false;
                        }
                    }
                    else
                    {
                        // At or above zero, the spare returns below and may take a pre-array icon,
                        // again restoring m_iPreCount.
                        m_v3FixPos.y = m_fCurrentHead - i * m_iHeight;
                        if (m_bChangeWhenShock && !_bChangeWhenShock)
                        {
                            changeIcon(i, false, true, false);
                            --m_iPreCount;
                            _bChangeWhenShock = true;
                        }
                    }
                }
                else
                    m_v3FixPos.y = m_fCurrentHead - i * m_iHeight;
                m_listSlotUnit[getIndex(i)]._Trans.localPosition = m_v3FixPos;

            }
        }
        /// <summary>
        /// Position i goes to y = head - i * m_iHeight; head 30 and height 100 give 30, -70, -170.
        /// </summary>
        private void fixPositioning()
        {
            for (int i = 0; i < m_listSlotUnit.Count; ++i)
            {
                m_v3FixPos.y = m_fCurrentHead - i * m_iHeight;                
                m_listSlotUnit[getIndex(i)]._Trans.localPosition = m_v3FixPos;
            }
            //模糊轉動
            RunBlur();
        }
        private void fixListIndex()
        {
            // Each entry is decremented, with 0 wrapping to m_iUnitConut: for 3 units {0,1,2,3}
            // becomes {3,0,1,2}, moving the bottom list entry to position 0.
            for (int i = 0; i < m_aryIndex.Length; ++i)
            {
                if (m_aryIndex[i] <= 0)
                    m_aryIndex[i] = m_iUnitConut;
                else
                    --m_aryIndex[i];
            }
        }
        private void RunBlur()
        {
            if (m_bRunBluring)
            {//滾軸開始轉動時
                for (int i = 0; i < m_listSlotUnit.Count - 1; ++i)
                {//關閉下方圖案顯示
                    m_listSlotUnit[getIndex(i)].setEnable(false);
                }
                // Positive y means the image is still sliding down at the cells' speed; it stops
                // at 0 and its UV starts scrolling.
                if (m_BlurImage.rectTransform.localPosition.y > 0)
                {//模糊位置大於0為尚未開始轉動
                    m_v3FixPos.y = m_BlurImage.rectTransform.localPosition.y;
                    if ((m_v3FixPos.y - m_fCurrentSpeed) > 0)
                        m_v3FixPos.y -= m_fCurrentSpeed;
                    else
                    {
                        m_v3FixPos.y = 0;
                        m_fBlurUVRect_Y += Time.deltaTime * m_fBlurSpeed;
                    }
                    m_BlurImage.rectTransform.localPosition = m_v3FixPos;
                    m_BlurImage.uvRect = new Rect(0, m_fBlurUVRect_Y, 1, m_fBlurUVRect_H);
                }
                else
                {//模糊位置=0為滾軸開始轉動
                    // At y 0 the image covers the column, so every cell, including the spare, is
                    // hidden.
                    m_BlurImage.rectTransform.localPosition = new Vector3(0, 0, 0);
                    bBlurRun = true;
                    SetUnitEnable(false);
                }
            }
            if (bBlurRun)
            {
                m_fBlurUVRect_Y += Time.deltaTime * m_fBlurSpeed;
                m_BlurImage.uvRect = new Rect(0, m_fBlurUVRect_Y, 1, m_fBlurUVRect_H);
            }
        }
    }
}
