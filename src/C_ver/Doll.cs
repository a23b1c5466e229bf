/*
 * Drives one doll, built from an upper-body and a lower-body Image, through a frame-by-frame state
 * machine in Update and reports progress through m_EndCallBack. Open starts the OPEN sequence:
 * Retract squashes the body, RetractBack restores it and reports DOLLDROPPED, and Stretch pulls
 * the two halves apart, fades them and reports DOLLCOMPLETE before switching to END. BLING waits
 * for the glow particle to stop and then enters TICK. TICK and TICKNOTSPLASH wobble the body with
 * sine offsets, then restore the layout cached in Awake and go IDLE.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameService016
{
    public class Doll : MonoBehaviour, IDoll
    {
        public enum EState : int
        {
            IDLE = 0,
            OPEN,
            CLOSE,
            TICK,
            TICKNOTSPLASH,
            BLING,
            END,
        }

        public enum EACTIONSTATE : int
        {
            NONE = 0,   //無動作
            RETRACT,    //收縮
            RETRACTBACK,//復原
            STRETCH,    //伸展
            FALLDOWN,   //掉落
        }

        //Doll雪碧圖組
        private SpriteGroup m_SpriteGroup;
        /// <summary>
        /// Raw color passed to setDollColor and returned by getColor; 0 selects the normal sprite
        /// set.
        /// </summary>
        private int m_nColor;
        //起始變色時間
        private float m_fTickTime = 0.8f;
        /// <summary>
        /// Working copies of the body colors: the alpha is edited here and the whole color is
        /// written back to the Image.
        /// </summary>
        private Color m_cUpBodyTemp = Color.clear;
        private Color m_cDownBodyTemp = Color.clear;
        private Vector2 UpBodyTemp = Vector2.zero;
        private Vector2 DownBodyTemp = Vector2.zero;
        /// <summary>
        /// Default layout cached in Awake; Reset and the end of a wobble restore it.
        /// </summary>
        private Vector2 UpBodyPos = Vector2.zero;
        private Vector2 DownBodyPos = Vector2.zero;
        private Vector2 UpBodySize = Vector2.zero;
        private Vector2 DownBodySize = Vector2.zero;
        [SerializeField]
        private Image UpBody;       //上身
        [SerializeField]
        private Image DownBody;     //下身
        [SerializeField]
        private ParticleSystem m_Particle;//特效
        /// <summary>
        /// Both states are public, so setting m_eState directly skips setState and its immediate
        /// callback.
        /// </summary>
        public EState m_eState;
        public EACTIONSTATE m_eActionState;
        /// <summary>
        /// Wobble phase in radians for Mathf.Sin. It grows by ANGLE_SPEED per wobble frame and is
        /// not reset anywhere, so each wobble starts where the last one stopped.
        /// </summary>
        private float m_fAngle;
        private float m_fTimer;
        private float m_fSizeXSpeed;
        private float m_fSizeYSpeed;
        /// <summary>
        /// Threshold for ending a wobble. Awake sets it to UpBodyPos.y * 1.06, and Tick and
        /// TickNotSplash compare it against the upper body height.
        /// </summary>
        private float m_gGoalHeight;
        /// <summary>
        /// Upper body height divided by MIN_HEIGHT, used to scale the squash step; for example, a
        /// height of 46 gives 2.
        /// </summary>
        private float m_fPorportion;
        private static int MAX_STAGETYPE = 4;
        private static float UP_HEIGHT_SPEED = 0.1f;//上身速度
        private static float DOWN_HEIGHT_SPEED = 0.05f;//下身速度
        private static float MIN_HEIGHT = 23;//最小高度
        private static float MIN_PROPORTION = 1.0f;//最小比例
        private static float MAX_PROPORTION = 1.5f;//最大比例
        private static float MIX_STRETCH_X = 0.5f;//伸展X軸系數
        private static float MIN_STRETCH_HEIGHT = 300f;//上身伸展位置
        private static float MAX_STRETCH_HEIGHT = 400f;//下身
        private static float ANGLE_SIZE_SPEED = 4f;//震動系數
        private static float ANGLE_SPEED = 0.5f;//震動幅度
        private static float HALF_ANGLE = 180f;//半
        private static float GOAL_HEIGHT_PROPORTION = 1.06f;//設置BUG形狀


        /// <summary>
        /// m_fx is negative, so subtracting (m_fx, m_fy) widens the body while shortening it, and
        /// adding it does the reverse.
        /// </summary>
        private float m_fx = -3;            //伸縮系數x
        private float m_fy = 3;            //伸縮系數y
        private float m_fColorAlpha = 0.9f; //顏色系數

        //公文 EndCall.EndCallBack
        public event EndCall.EndCallBack m_EndCallBack;

        /// <summary> 
        /// 透傳 
        /// </summary> 
        public void setCallBack(EndCall.EndCallBack CallBack, int index)
        {            
            // Inside the class, this assignment replaces any handler already attached to the
            // event.
            m_EndCallBack = CallBack;
        }

        /// <summary>
        /// 取得顏色
        /// </summary>
        public int getColor()
        {
            return m_nColor;
        }

        /// <summary>
        /// 設置Doll狀態
        /// </summary>
        /// <param name="_iState">Doll的狀態</param>
        public void setState(int _iState)
        {
            // Any int is cast to EState. Only TICKNOTSPLASH reports immediately, and m_EndCallBack
            // must already be set for that case. Other states only change what Update does on the
            // next frame.
            m_eState = (EState)_iState;

            switch (m_eState)
            {
                case EState.TICKNOTSPLASH:
                    m_EndCallBack((int)EndCall.END_CALL_ID.DOLLCALL);//發送公文
                    break;
            }
        }

        /// <summary>
        /// 取得Doll由GameObject
        /// </summary>
        public GameObject GetGameObject()
        {
            return gameObject;
        }

        /// <summary>
        /// Awake 
        /// </summary>
        void Awake()
        {
            //找上身
            Transform Doll = transform.Find("Unit").transform;
            // Inspector references are kept; only missing ones are looked up under the Unit child.
            if (UpBody == null)
            {
                UpBody = Doll.Find("UpBody").GetComponent<Image>();
            }

            //找下身
            if (DownBody == null)
            {
                DownBody = Doll.Find("DownBody").GetComponent<Image>();
            }

            //找特效
            if (m_Particle == null)
            {
                m_Particle = Doll.Find("Doll_Glow").GetComponent<ParticleSystem>();
            }

            //找雪碧圖組
            Transform Gameplay = GameObject.Find("GameService16Main/Canvas").transform;
            if (m_SpriteGroup == null)
                m_SpriteGroup = Gameplay.Find("SpriteGroup").GetComponent<SpriteGroup>();

            //取得預設位置與碰撞區大小
            UpBodyPos = UpBody.rectTransform.localPosition;
            DownBodyPos = DownBody.rectTransform.localPosition;
            UpBodySize = UpBody.rectTransform.sizeDelta;
            DownBodySize = DownBody.rectTransform.sizeDelta;

            m_cUpBodyTemp = UpBody.color;
            m_cDownBodyTemp = DownBody.color;

            m_gGoalHeight = UpBodyPos.y * GOAL_HEIGHT_PROPORTION;
            m_fPorportion = UpBodySize.y / MIN_HEIGHT;
        }

        /// <summary>
        /// 打開
        /// </summary>
        public void Open()
        {
            // m_EndCallBack must be set before calling Open, because it is invoked here without a
            // null check.
            m_eState = EState.OPEN;
            m_eActionState = EACTIONSTATE.RETRACT;
            m_EndCallBack((int)EndCall.END_CALL_ID.DOLLCALL); //發送開始公文
        }

        void Update()
        {
            switch (m_eState)
            {
                case EState.IDLE: 
                    break;
                case EState.OPEN:
                    switch (m_eActionState)
                    {
                        case EACTIONSTATE.RETRACT:
                            //上下身收回
                            Retract();
                            break;
                        case EACTIONSTATE.RETRACTBACK:
                            //復原
                            RetractBack();
                            break;
                        case EACTIONSTATE.STRETCH:
                            //伸展                            
                            Stretch();
                            break;
                        default: break;
                    }
                    break;
                case EState.CLOSE: break;
                case EState.BLING:
                    //特效撥放完繼續到Tick                    
                    if (m_Particle.isStopped)
                    {
                        // If the particle was never played, isStopped is already true and the doll
                        // goes to TICK on the first frame.
                        m_EndCallBack((int)EndCall.END_CALL_ID.DOLLCALL); //發送結束公文

                        //等待紐娃娃特效播放完畢，再轉換狀態
                        m_eState = EState.TICK;
                    }
                    break;
                case EState.TICK:
                    Tick();
                    break;
                case EState.TICKNOTSPLASH:
                    TickNotSplash();
                    break;
                case EState.END: break;
            }

        }

        /// <summary>
        /// 設置Doll顏色
        /// </summary>
        /// <param name="nDollColor">Doll 顏色</param>
        public void setDollColor(int nDollColor, int nStage)
        {
            // Sprite index: color 0 maps to 20 + nStage, and other colors map to (color - 1) *
            // MAX_STAGETYPE + nStage. Example: color 2 with stage 3 gives 7, and color 0 with
            // stage 1 gives 21.
            int nColorValue = 0;            
            if (nDollColor == 0)
            {
                //沒選擊則為NORMAL
                nColorValue = 20 + nStage;
            }
            else
            {
                nColorValue = (nDollColor - 1) * MAX_STAGETYPE + nStage;
            }

            UpBody.sprite = m_SpriteGroup.m_sprDollUpbody[nColorValue];
            DownBody.sprite = m_SpriteGroup.getDolltDownSprite(nColorValue);

            // Stores the raw color, not the sprite index.
            m_nColor = nDollColor;
        }

        /// <summary>
        /// 開始播放特效
        /// </summary>
        public void PlayBling()
        {
            m_Particle.Play();
        }

        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            // Restores size, position and full opacity, but leaves m_eState and m_eActionState
            // unchanged.
            m_fTimer = 0;
            UpBody.rectTransform.sizeDelta = UpBodySize;
            UpBody.rectTransform.localPosition = UpBodyPos;
            m_cUpBodyTemp.a = 1.0f;
            UpBody.color = m_cUpBodyTemp;

            DownBody.rectTransform.sizeDelta = DownBodySize;
            DownBody.rectTransform.localPosition = DownBodyPos;
            m_cDownBodyTemp.a = 1.0f;
            DownBody.color = m_cDownBodyTemp;
        }

        /// <summary>
        /// 伸縮公式
        /// </summary>
        void Retract()
        {
            // Each frame the upper body loses 3 * m_fPorportion in height and gains the same in
            // width. The lower body gains 3 * m_fPorportion in width but loses only 3 in height.
            UpBody.rectTransform.sizeDelta -= (new Vector2(m_fx, m_fy) * m_fPorportion);
            DownBody.rectTransform.sizeDelta -= (new Vector2(m_fx * m_fPorportion, m_fy));

            UpBodyTemp = UpBody.rectTransform.localPosition;
            // The upper body also drops 3 per frame so it sinks while it squashes.
            UpBodyTemp.y -= m_fy;
            UpBody.rectTransform.localPosition = UpBodyTemp;

            // Example: a height of 46 gives a proportion of 2 and a step of 6, so the height goes
            // 40, 34, 28. At 28 it is under 32.2 (70% of 46), and RETRACTBACK begins after three
            // frames.
            if (UpBody.rectTransform.sizeDelta.y < UpBodySize.y * 0.7f)
            {
                m_eActionState = EACTIONSTATE.RETRACTBACK;
            }
        }

        /// <summary>
        /// 復原
        /// </summary>
        void RetractBack()
        {
            UpBody.rectTransform.sizeDelta += (new Vector2(m_fx, m_fy) * m_fPorportion);
            DownBody.rectTransform.sizeDelta += (new Vector2(m_fx * m_fPorportion, m_fy));

            UpBodyTemp = UpBody.rectTransform.localPosition;
            UpBodyTemp.y += m_fy;
            UpBody.rectTransform.localPosition = UpBodyTemp;

            // The test is strictly greater than the default. Continuing the example, 34, 40, 46 is
            // not enough and the switch comes at 52, one step past the default size. The net
            // position change is -9 then +12, leaving the upper body 3 above where it started.
            if (UpBody.rectTransform.sizeDelta.y > UpBodySize.y * 1f)
            {
                m_EndCallBack((int)EndCall.END_CALL_ID.DOLLDROPPED); //發送結束公文
                m_eActionState = EACTIONSTATE.STRETCH;
            }
        }

        /// <summary>
        /// 伸長
        /// </summary>
        void Stretch()
        {
            // Shrinks both halves only while the upper body is wider than half its default width.
            if (UpBody.rectTransform.sizeDelta.x > UpBodySize.x * MIX_STRETCH_X)
            {
                UpBody.rectTransform.sizeDelta -= new Vector2(m_fSizeXSpeed, m_fSizeYSpeed);
                DownBody.rectTransform.sizeDelta -= new Vector2(m_fSizeXSpeed, m_fSizeYSpeed);
            }

            UpBodyTemp = UpBody.rectTransform.localPosition;
            // The halves separate by 35 per frame: the upper body moves up 20 and the lower body
            // down 15.
            UpBodyTemp.y += 20f;
            UpBody.rectTransform.localPosition = UpBodyTemp;

            DownBodyTemp = DownBody.rectTransform.localPosition;
            DownBodyTemp.y -= 15f;
            DownBody.rectTransform.localPosition = DownBodyTemp;

            // Below y 100 both halves are drawn at 0.9 alpha; from 100 on they are fully
            // transparent.
            if (UpBody.rectTransform.localPosition.y < 100f)
            {

                m_cUpBodyTemp.a = m_fColorAlpha;
                UpBody.color = m_cUpBodyTemp;

                m_cDownBodyTemp.a = m_fColorAlpha;
                DownBody.color = m_cDownBodyTemp;
            }
            else
            {
                m_cUpBodyTemp.a = 0;
                UpBody.color = m_cUpBodyTemp;

                m_cDownBodyTemp.a = 0;
                DownBody.color = m_cDownBodyTemp;
            }
            // Finishing at y 200 means the halves have been invisible since the upper body passed
            // 100.
            if (UpBody.rectTransform.localPosition.y >= 200f)
            {
                //Doll到定位後設置狀態
                if (m_EndCallBack != null)
                {
                    m_EndCallBack((int)EndCall.END_CALL_ID.DOLLCOMPLETE); //發送結束公文
                }

                m_eActionState = EACTIONSTATE.NONE;
                m_eState = EState.END;
            }
        }

        /// <summary>
        /// 娃娃抖動
        /// </summary>
        void Tick()
        {
            //高度到最高點會變回原本高度
            if (m_fTimer > m_fTickTime && UpBody.rectTransform.sizeDelta.y >= m_gGoalHeight)
            {
                // The layout is restored and the state set to IDLE before DOLLRESETPLAY is sent,
                // so the handler sees a doll at rest.
                UpBody.rectTransform.localPosition = UpBodyPos;
                DownBody.rectTransform.localPosition = DownBodyPos;
                DownBody.rectTransform.sizeDelta = DownBodySize;
                UpBody.rectTransform.sizeDelta = UpBodySize;
                m_eState = EState.IDLE;
                m_fTimer = 0;
                if (m_EndCallBack != null)
                {
                    m_EndCallBack((int)EndCall.END_CALL_ID.DOLLRESETPLAY); //發送結束公文
                }
            }
            else
            {
                m_fTimer += Time.deltaTime;
                float fAngle = m_fAngle - HALF_ANGLE;

                // Width follows sin(m_fAngle) and height follows sin(m_fAngle - HALF_ANGLE). Each
                // is added to the cached default, so the offset stays within ±4 and never
                // accumulates.
                DownBody.rectTransform.sizeDelta = DownBodySize + new Vector2(Mathf.Sin(m_fAngle) * ANGLE_SIZE_SPEED, Mathf.Sin(fAngle) * ANGLE_SIZE_SPEED);
                UpBody.rectTransform.sizeDelta = UpBodySize + new Vector2(Mathf.Sin(m_fAngle) * ANGLE_SIZE_SPEED, Mathf.Sin(fAngle) * ANGLE_SIZE_SPEED);
                UpBodyTemp = UpBody.rectTransform.localPosition;
                // The double negative gives y = UpBodyPos.y + sin(fAngle) * 4, so the upper body
                // rises by as much as its height grows.
                UpBodyTemp.y = UpBodyPos.y - Mathf.Sin(fAngle) * -ANGLE_SIZE_SPEED;
                UpBody.rectTransform.localPosition = UpBodyTemp;
            }
            // The phase advances 0.5 radian per frame, so the wobble speed depends on frame rate
            // while its duration is timed in seconds.
            m_fAngle += ANGLE_SPEED;
        }

        /// <summary>
        /// 娃娃抖動
        /// </summary>
        void TickNotSplash()
        {
            // Same wobble as Tick, but it reports DOLLNOOP at the end; setState already sent
            // DOLLCALL when this state was entered.
            if (m_fTimer > m_fTickTime && UpBody.rectTransform.sizeDelta.y >= m_gGoalHeight)
            {
                UpBody.rectTransform.localPosition = UpBodyPos;
                DownBody.rectTransform.localPosition = DownBodyPos;
                DownBody.rectTransform.sizeDelta = DownBodySize;
                UpBody.rectTransform.sizeDelta = UpBodySize;
                m_eState = EState.IDLE;
                m_fTimer = 0;

                if (m_EndCallBack != null)
                {
                    m_EndCallBack((int)EndCall.END_CALL_ID.DOLLNOOP); //發送結束公文
                }
            }
            else
            {
                m_fTimer += Time.deltaTime;
                float fAngle = m_fAngle - HALF_ANGLE;

                DownBody.rectTransform.sizeDelta = DownBodySize + new Vector2(Mathf.Sin(m_fAngle) * ANGLE_SIZE_SPEED, Mathf.Sin(fAngle) * ANGLE_SIZE_SPEED);
                UpBody.rectTransform.sizeDelta = UpBodySize + new Vector2(Mathf.Sin(m_fAngle) * ANGLE_SIZE_SPEED, Mathf.Sin(fAngle) * ANGLE_SIZE_SPEED);
                UpBodyTemp = UpBody.rectTransform.localPosition;
                UpBodyTemp.y = UpBodyPos.y - Mathf.Sin(fAngle) * -ANGLE_SIZE_SPEED;
                UpBody.rectTransform.localPosition = UpBodyTemp;
            }
            m_fAngle += ANGLE_SPEED;
        }
    }
}
