/*
 * Drives one on-screen playing card made of four UI Images: a background plus number, suit and
 * face layers whose sprites come from a shared CPokerSprite. initCard must run first, because
 * setFaceUp and the SPokerCard overload of setCard both read m_pokerSprite; initCard also leaves
 * the card face down. setCard either turns a point and suit into CPokerSprite enum keys or takes
 * three ready-made sprites. setFaceUp shows or hides the three face layers and swaps the
 * background sprite. The get methods return the current sprites, so another card can copy them
 * through the sprite overload of setCard.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Bonus03
{
    public class CCard :MonoBehaviour
    {


        [SerializeField]
        public RectTransform m_rtfCard;
        [SerializeField]
        private Image m_imgBG;
        [SerializeField]
        private Image m_imgFace;
        [SerializeField]
        private Image m_imgSuit;
        [SerializeField]
        private Image m_imgNum;

        /// <summary>
        /// Must be set by initCard before setFaceUp or setCard(SPokerCard) is called.
        /// </summary>
        private CPokerSprite m_pokerSprite;


        public void initCard(CPokerSprite _pokerSprite)
        {
            m_pokerSprite = _pokerSprite;
            setFaceUp(false);
            //設定為背牌狀態
        }

        public void setCard(SPokerCard _sPokerCard)
        {
            //設定NumImage
            CPokerSprite.EPokerNum _eNum = CPokerSprite.EPokerNum.A;
            CPokerSprite.EPokerSuit _eSuit = CPokerSprite.EPokerSuit.SPADES;


            CPokerSprite.EPokerColor _eColor = CPokerSprite.EPokerColor.BLACK;
            CPokerSprite.EPokerFace _eFace = CPokerSprite.EPokerFace.SPADES;
            // Points outside 1 to 13 leave _eNum at A; inside that range, point 1 becomes enum
            // value 0 and point 13 becomes value 12.
            if (_sPokerCard.m_iPoint >0)
            {
                if (_sPokerCard.m_iPoint <= 13)
                {
                    _eNum = (CPokerSprite.EPokerNum)(_sPokerCard.m_iPoint - 1);
                }
            }
            
            // Suit value 0 gives spades, and any value not matched below falls through to
            // diamonds, so every suit value still yields a full set of keys.
            if ((int)_sPokerCard.m_eSuit == 0)
            {
                _eColor = CPokerSprite.EPokerColor.BLACK;
                _eSuit = CPokerSprite.EPokerSuit.SPADES;
                _eFace = CPokerSprite.EPokerFace.SPADES;
                
            }
            else if (_sPokerCard.m_eSuit == ECardSuit.CLUBS)
            {
                _eColor = CPokerSprite.EPokerColor.BLACK;
                _eSuit = CPokerSprite.EPokerSuit.CLUBS;
                _eFace = CPokerSprite.EPokerFace.CLUBS;
            }
            else if (_sPokerCard.m_eSuit == ECardSuit.HEARTS)
            {
                _eColor = CPokerSprite.EPokerColor.RED;
                _eSuit = CPokerSprite.EPokerSuit.HEARTS;
                _eFace = CPokerSprite.EPokerFace.HEARTS;
            }
            else
            {
                _eColor = CPokerSprite.EPokerColor.RED;
                _eSuit = CPokerSprite.EPokerSuit.DIAMONDS;
                _eFace = CPokerSprite.EPokerFace.DIAMONDS;
            }
            // J, Q and K replace the suit face with a court face; the colour and suit keys stay as
            // set above, so the number sprite keeps its red or black.
            if (_eNum==CPokerSprite.EPokerNum.J)
            {
                _eFace = CPokerSprite.EPokerFace.JACK;
            }
            else if (_eNum == CPokerSprite.EPokerNum.Q)
            {
                _eFace = CPokerSprite.EPokerFace.QUEEN;
            }
            else if (_eNum == CPokerSprite.EPokerNum.K)
            {
                _eFace = CPokerSprite.EPokerFace.KING;
            }
            

            // Only the sprites change here; visibility is left to setFaceUp, so a face-down card
            // keeps its new face hidden.
            m_imgNum.sprite = m_pokerSprite.getNumSprite(_eColor, _eNum);
            m_imgSuit.sprite = m_pokerSprite.getSuitSprite(_eSuit);
            m_imgFace.sprite = m_pokerSprite.getFaceSprite(_eFace);
        }

        /// <summary>
        /// 用圖片來生成
        /// </summary>
        public void setCard(Sprite _sprFace ,Sprite _sprSuit, Sprite _sprNum)
        {
            m_imgNum.sprite = _sprNum;
            m_imgSuit.sprite = _sprSuit;
            m_imgFace.sprite = _sprFace;
        }

        /// <summary>
        /// With false, the three face layers are deactivated and the background switches to the
        /// sprite getBGSprite returns for false.
        /// </summary>
        public void setFaceUp(bool _bFaceUp)
        {
            m_imgNum.gameObject.SetActive(_bFaceUp);
            m_imgSuit.gameObject.SetActive(_bFaceUp);
            m_imgFace.gameObject.SetActive(_bFaceUp);
            m_imgBG.sprite = m_pokerSprite.getBGSprite(_bFaceUp);
        }

        public Sprite getNumSprite()
        {
            return m_imgNum.sprite;
        }
        public Sprite getSuitSprite()
        {
            return m_imgSuit.sprite;
        }
        public Sprite getFaceSprite()
        {
            return m_imgFace.sprite;
        }

        public void setActive(bool _bActive)
        {
            gameObject.SetActive(_bActive);
        }
    }
}
