/*
 * Animates a two-part doll image closing. Reset parks the upper half above its rest position and
 * the lower half below its own. Close then starts a per-frame state machine in Update that slides
 * the halves together, squashes them briefly and lets them spring back. At the end it restores the
 * recorded rest layout and raises the end callback with 0. Awake must run first, because it
 * records the rest positions and sizes that Reset, the motion steps and the final restore all
 * measure against.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GameService016
{
    public class DollClose : MonoBehaviour, IDollClose
    {
        /// <summary>
        /// IDLE and END do nothing each frame. Only Close enters FALLDOWN, and each later state is
        /// entered from the one before it.
        /// </summary>
        private enum ECLOSESTATE
        {
            IDLE,
            FALLDOWN,
            RETRACT,
            RETRACT2,
            END
        }

        [SerializeField]
        private Image UpBody;

        [SerializeField]
        private Image DownBody;

        private Vector2 UpBodyPos = Vector2.zero;

        private Vector2 DownBodyPos = Vector2.zero;

        private Vector2 UpBodySize = Vector2.zero;

        private Vector2 DownBodySize = Vector2.zero;

        private SpriteGroup m_SpriteGroup;

        private Vector2 UpTemp = Vector2.zero;

        private Vector2 DownTemp = Vector2.zero;

        private float m_fTimer;

        /// <summary>
        /// m_fx and m_fy form the per-frame size step, scaled by UpBodySize.y / 23. Because m_fx is
        /// negative, subtracting the step widens a body while it shortens it.
        /// </summary>
        private float m_fx = -2.5f;

        private float m_fy = 2.5f;

        private float m_fHeightSpeed = 25f;

        private DollClose.ECLOSESTATE m_eCloseState;

        private int m_iColor;

        private static int MAX_STAGETYPE;

        private static float INI_HEIGHT;
        private static float MIN_HEIGHT;
        private static float MIN_PROPORTION;
        public void setColor(int _iValue)
        {
            this.m_iColor = _iValue;
        }

        public int getColor()
        {
            return this.m_iColor;
        }

        /// <summary>
        /// End call back.
        /// </summary>
        public event EndCall.EndCallBack m_EndCallBack;

        /// <summary>
        /// Sets the call back.
        /// </summary>
        /// <param name="CallBack">Call back.</param>
        /// <param name="index">Index.</param>
        public void setCallBack(EndCall.EndCallBack CallBack, int index)
        {
            // The index is ignored, and the assignment replaces any handler already subscribed.
            this.m_EndCallBack = CallBack;
        }

        public GameObject GetGameObject()
        {
            return gameObject;
        }

        private void Awake()
        {
            // The halves are looked up under the child Unit only when the inspector left them
            // unset. The sprite source is found through the scene object named GameService16.
            Transform transform = base.transform.Find("Unit");
            
            if (this.UpBody == null)
            {
                this.UpBody = transform.Find("UpBody").GetComponent<Image>();
            }
            if (this.DownBody == null)
            {
                this.DownBody = transform.Find("DownBody").GetComponent<Image>();
            }
            Transform transform2 = GameObject.Find("GameService16").transform;
            if (this.m_SpriteGroup == null)
            {
                this.m_SpriteGroup = transform2.Find("SpriteGroup").GetComponent<SpriteGroup>();
            }
            // These rest values are taken before any setDoll call, so later SetNativeSize changes
            // do not alter what the animation restores to.
            this.UpBodyPos = this.UpBody.rectTransform.localPosition;
            this.DownBodyPos = this.DownBody.rectTransform.localPosition;
            this.UpBodySize = this.UpBody.rectTransform.sizeDelta;
            this.DownBodySize = this.DownBody.rectTransform.sizeDelta;
        }

        private void Start()
        {
            this.Reset();
        }

        private void Update()
        {
            switch (this.m_eCloseState)
            {
                case DollClose.ECLOSESTATE.IDLE:
                    break;
                case DollClose.ECLOSESTATE.FALLDOWN:
                    this.FallDown();
                    break;
                case DollClose.ECLOSESTATE.RETRACT:
                    this.Retract();
                    break;
                case DollClose.ECLOSESTATE.RETRACT2:
                    this.RetractBack();
                    break;
                case DollClose.ECLOSESTATE.END:
                    break;
            }
        }

        public void Reset()
        {
            // Both halves start 149.9 from rest. At 25 per frame, FallDown takes six steps and
            // ends 0.1 past rest (149.9 - 150). The upper half's crossing then switches to RETRACT
            // on the seventh frame.
            UpTemp = UpBodyPos;
            UpTemp.y = UpTemp.y + 149.9f;
            UpBody.rectTransform.localPosition = UpTemp;

            DownTemp = DownBodyPos;
            DownTemp.y = DownTemp.y - 149.9f;
            DownBody.rectTransform.localPosition = DownTemp;
        }

        public void setDoll(int _iColor, int _iStage)
        {
            // Color 0 uses slot 20. Otherwise there are four sprites per color: color 2, stage 3
            // gives (2-1)*4+3 = 7, and colors 1 to 5 with stages 0 to 3 fill slots 0 to 19.
            int num = (_iColor != 0) ? ((_iColor - 1) * 4 + _iStage) : 20;
            this.UpBody.sprite = this.m_SpriteGroup.m_sprDollUpbody[num];
            this.DownBody.sprite = this.m_SpriteGroup.getDolltDownSprite(num);
            this.UpBody.SetNativeSize();
            this.DownBody.SetNativeSize();

            this.m_iColor = _iColor;
        }

        /// <summary>
        /// Without a Reset first, the upper half already sits at rest, so FallDown goes straight to
        /// RETRACT on the next frame.
        /// </summary>
        public void Close()
        {
            this.m_eCloseState = DollClose.ECLOSESTATE.FALLDOWN;
        }

        private void FallDown()
        {
            this.m_fTimer += Time.deltaTime;
            // Movement is counted per frame, not scaled by deltaTime. The lower half is checked
            // separately and has no effect on the state change.
            if (this.UpBody.rectTransform.localPosition.y > this.UpBodyPos.y)
            {
                this.UpTemp.y = this.UpTemp.y - this.m_fHeightSpeed;
                this.UpBody.rectTransform.localPosition = this.UpTemp;
            }
            else
            {
                this.m_eCloseState = DollClose.ECLOSESTATE.RETRACT;
            }
            if (this.DownBody.rectTransform.localPosition.y < this.DownBodyPos.y)
            {
                this.DownTemp.y = this.DownTemp.y + this.m_fHeightSpeed;
                this.DownBody.rectTransform.localPosition = this.DownTemp;
            }
        }

        private void Retract()
        {
            // Both halves shrink by a step sized from the upper half's original height. The step
            // is 2.5/23, about 10.9%, of that height, so an upper half starting at its original
            // height drops below the 90% threshold after a single frame.
            this.UpBody.rectTransform.sizeDelta -= new Vector2(this.m_fx, this.m_fy) * (this.UpBodySize.y / 23f);
            this.DownBody.rectTransform.sizeDelta -= new Vector2(this.m_fx, this.m_fy) * (this.UpBodySize.y / 23f);
            this.UpTemp = this.UpBody.rectTransform.localPosition;
            this.UpTemp.y = this.UpTemp.y - this.m_fy * (this.UpBodySize.y / 23f);
            this.UpBody.rectTransform.localPosition = this.UpTemp;
            if (this.UpBody.rectTransform.sizeDelta.y < this.UpBodySize.y * 0.9f)
            {
                this.m_eCloseState = DollClose.ECLOSESTATE.RETRACT2;
            }
        }

        private void RetractBack()
        {
            // The upper half grows back by the same step and moves up by the same amount until its
            // height reaches the original. Only then are both halves snapped to their rest
            // position and size.
            if (this.UpBody.rectTransform.sizeDelta.y < this.UpBodySize.y)
            {
                this.UpBody.rectTransform.sizeDelta += new Vector2(this.m_fx, this.m_fy) * (this.UpBodySize.y / 23f);
                this.UpTemp = this.UpBody.rectTransform.localPosition;
                this.UpTemp.y = this.UpTemp.y + this.m_fy * (this.UpBodySize.y / 23f);
                this.UpBody.rectTransform.localPosition = this.UpTemp;
            }
            else
            {
                this.UpBody.rectTransform.localPosition = this.UpBodyPos;
                this.UpBody.rectTransform.sizeDelta = this.UpBodySize;
                this.DownBody.rectTransform.localPosition = this.DownBodyPos;
                this.DownBody.rectTransform.sizeDelta = this.DownBodySize;
                // setCallBack must have supplied a handler before a close sequence reaches this
                // point. The 0 passed is the completion notice.
                this.m_eCloseState = DollClose.ECLOSESTATE.END;
                this.m_EndCallBack(0);
            }
            if (this.DownBody.rectTransform.sizeDelta.y < this.DownBodySize.y)
            {
                this.DownBody.rectTransform.sizeDelta += new Vector2(this.m_fx, this.m_fy) * (this.UpBodySize.y / 23f);
            }
        }
    }
}
