/*
 * Renders one lottery ball. setNumber stores the number, resets rotation, hides the shadow, picks
 * the tens and units digit sprites and applies a colour band to both the ball and its digits.
 * Other methods let the owner grey the ball out, swap in a shine material, show a translucent
 * shadow, change scale, toggle or destroy the object.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Lobby
{
    public class CLottoViewUnitBall : MonoBehaviour
    {
        [SerializeField] private Image m_imageBall = null;
        [SerializeField] private Image m_imageNum1 = null;
        [SerializeField] private Image m_imageNum10 = null;
        [SerializeField] private Image m_imageShadow = null;

        private int m_iNumber = 0;
        private RectTransform m_ThisRectTransform = null;

        public int iNumber
        {
            get
            {
                return m_iNumber;
            }       
        }

        public void setNumber(int _iNumber)
        {
            // The RectTransform is cached on the first setNumber call. setScale reads only this
            // cache, so setNumber must have run before setScale.
            if(null == m_ThisRectTransform)
            {
                m_ThisRectTransform = gameObject.GetComponent(typeof(RectTransform)) as RectTransform;
            }

            m_ThisRectTransform.localRotation = new Quaternion(0, 0, 0, 1);
            showShadowBall(false);

            m_iNumber = _iNumber;
            // Pads to two digits: 7 becomes "07", giving tens "0" and units "7". A number of three
            // or more digits fails the length check and keeps its previous sprites and colour.
            string sNumber = _iNumber.ToString().PadLeft(2, '0');

            if (sNumber.Length == 2)
            {
                m_imageNum1.sprite = CLottoViewMgr.getResource("lottery_ball_number_" + sNumber[1]) as Sprite;
                m_imageNum10.sprite = CLottoViewMgr.getResource("lottery_ball_number_" + sNumber[0]) as Sprite;
                setColor(m_iNumber);
                
            }

            showShadowBall(false);
        }

        /// <summary>
        /// Chooses by m_iNumber rather than the parameter. 10 and below (including 0) is yellow,
        /// 11–20 green, 21–30 red, 31–40 blue, and above 40 purple; for example, 25 is red. Each
        /// band also has its own digit tint.
        /// </summary>
        private void setColor(int _iNumber)
        {
            string sBallSprite = string.Empty;
            Color colorNumber = Color.white;

            if (m_iNumber > 40)
            {
                sBallSprite = "lottery_ball_purple";
                colorNumber = new Color32(154,11,113,255);
            }
            else if (m_iNumber > 30)
            {
                sBallSprite = "lottery_ball_blue";
                colorNumber = new Color32(11,63,154,255);
            }
            else if (m_iNumber > 20)
            {
                sBallSprite = "lottery_ball_red";
                colorNumber = new Color32(154, 14, 11, 255);
            }
            else if (m_iNumber > 10)
            {
                sBallSprite = "lottery_ball_green";
                colorNumber = new Color32(73, 114, 0, 255);
            }
            else
            {
                sBallSprite = "lottery_ball_yellow";
                colorNumber = new Color32(134, 108, 0, 255);
            }

            setBallSprite(sBallSprite);
            setNumberColor(colorNumber);
        }

        /// <summary>
        /// false greys the digits and hides the ball image. true restores both through setColor,
        /// because setBallSprite re-enables the image.
        /// </summary>
        public void setWinningTicket(bool _bShow) 
        {
            if (_bShow) setColor(m_iNumber);
            else 
            {
                setNumberColor(new Color32(129, 129, 129, 255));
                m_imageBall.enabled = false;
            }
        }

        /// <summary>
        /// Passing null, as setLottoData does, returns all three images to their default material.
        /// </summary>
        public void showShineBall(Material material)
        {
            m_imageBall.material = material;
            m_imageNum1.material = material;
            m_imageNum10.material = material;
        }

        /// <summary>
        /// When shown, the shadow uses the ball background sprite at native size and 60% alpha.
        /// Hiding only deactivates the shadow's object.
        /// </summary>
        public void showShadowBall(bool _bShow)
        {
            if (_bShow)
            {
                m_imageShadow.sprite = CLottoViewMgr.getResource("lottery_ball_bg") as Sprite;
                m_imageShadow.SetNativeSize();
                m_imageShadow.color = new Color(1, 1, 1, 0.6f);
            }

            m_imageShadow.gameObject.SetActive(_bShow);
        }

        public void setActive(bool _bActive)
        {
            gameObject.SetActive(_bActive);
        }

        public void setScale(Vector3 v3Scale)
        {
            m_ThisRectTransform.localScale = v3Scale;
        }

        public void doDestroy()
        {
            Destroy(gameObject);
        }

        private void setBallSprite(string sKey)
        {
            m_imageBall.enabled = true;
            m_imageBall.sprite = CLottoViewMgr.getResource(sKey) as Sprite;
        }

        private void setNumberColor(Color colorNumber)
        {
            m_imageNum1.color = colorNumber;
            m_imageNum10.color = colorNumber;
        }
    } 
}
