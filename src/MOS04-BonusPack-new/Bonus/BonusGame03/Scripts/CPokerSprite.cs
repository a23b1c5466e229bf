/*
 * Supplies the sprites for drawing a playing card. Each getter casts an enum value straight to an
 * array index, so every serialized array must be ordered exactly like the enum it is indexed by.
 */
using UnityEngine;

namespace Bonus03
{
  public class CPokerSprite: MonoBehaviour
  {
    [SerializeField]
    private Sprite[] m_sprAryPokerFace;
    [SerializeField]
    private Sprite[] m_sprArySuit;
    [SerializeField]
    private Sprite[] m_sprAryNum_Black;
    [SerializeField]
    private Sprite[] m_sprAryNum_Red;
    [SerializeField]
    public Sprite m_sprCardFont;
    [SerializeField]
    public Sprite m_sprCardBack;

    public Sprite getSuitSprite(CPokerSprite.EPokerSuit _eSuit)
    {
      return this.m_sprArySuit[(int) _eSuit];
    }

    public Sprite getFaceSprite(CPokerSprite.EPokerFace _eFace)
    {
      return this.m_sprAryPokerFace[(int) _eFace];
    }

    /// <summary>
    /// Only BLACK selects the black number sprites. Any other color value falls through to the red
    /// array.
    /// </summary>
    public Sprite getNumSprite(CPokerSprite.EPokerColor _eNumColor, CPokerSprite.EPokerNum _eNum)
    {
      Sprite sprite = (Sprite) null;
      switch (_eNumColor)
      {
        case CPokerSprite.EPokerColor.BLACK:
          sprite = this.m_sprAryNum_Black[(int) _eNum];
          break;
        default:
          sprite = this.m_sprAryNum_Red[(int) _eNum];
          break;
      }
      return sprite;
    }

    /// <summary>
    /// Passing true returns the front sprite and false returns the back sprite.
    /// </summary>
    public Sprite getBGSprite(bool _bIsFontUp)
    {
      Sprite sprite = this.m_sprCardBack;
      if (_bIsFontUp)
        sprite = this.m_sprCardFont;
      return sprite;
    }

    public enum EPokerColor
    {
      BLACK,
      RED,
    }

    /// <summary>
    /// The first four values mirror EPokerSuit, and JACK, QUEEN and KING follow at indices 4 to 6.
    /// The face sprite array therefore needs seven entries in this order.
    /// </summary>
    public enum EPokerFace
    {
      SPADES,
      HEARTS,
      DIAMONDS,
      CLUBS,
      JACK,
      QUEEN,
      KING,
    }

    public enum EPokerNum
    {
      A,
      NUM2,
      NUM3,
      NUM4,
      NUM5,
      NUM6,
      NUM7,
      NUM8,
      NUM9,
      NUM10,
      J,
      Q,
      K,
      /// <summary>
      /// COUNT equals 13, the number of ranks from A to K. It is not a rank and indexes past the
      /// last number sprite.
      /// </summary>
      COUNT,
    }

    public enum EPokerSuit
    {
      SPADES,
      HEARTS,
      DIAMONDS,
      CLUBS,
    }
  }
}
