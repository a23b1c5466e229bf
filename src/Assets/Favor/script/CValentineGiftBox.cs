/*
 * Drives one gift box widget by swapping the box sprite between closed, open and dark states,
 * showing a score in a character generator, and spinning a light image while that image is active.
 * Start resets it to a closed box with the light and score hidden. setSelectGiftScore opens the
 * box, scales the score in and turns the light on, while setBlackGiftScore shows the score on a
 * dark box with the light off. The scale tween is kept in a field so OnDestroy can kill it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UITools;

public class CValentineGiftBox : MonoBehaviour 
{
	[SerializeField]
	private Image m_imgLight;
	[SerializeField]
	private Image m_imgGift;
	[SerializeField]
	private UIModifiedCharGenerator m_charGenerator;
	[SerializeField]
	public Button m_btnClick;
	[SerializeField]
	private Sprite[] m_arySprite;

	private static float GIFT_LIGHT_ROTATE_SPEED;
	private Vector3 m_vector3Rotate = Vector3.forward;
	private Tweener m_tweenCharScale;


	/// <summary>
	/// The values index m_arySprite directly, so the array needs at least three sprites in this
	/// order.
	/// </summary>
	private enum E_GIFT_SPRITE{ GIFT_BOX,GIFT_OPEN,GIFT_BLACK_BOX}

	private void Start () 
	{
		m_imgLight.gameObject.SetActive(false);
		setGiftBoxStatus(E_GIFT_SPRITE.GIFT_BOX);
		m_charGenerator.gameObject.SetActive(false);
	}
	// Update is called once per frame
	private void Update () 
	{
		if ( m_imgLight.gameObject.activeSelf  )
		{
			// Turns clockwise at 20 degrees per second whatever the frame rate; at 50 fps each
			// frame turns it 0.4 degrees.
			m_vector3Rotate.z = -Time.deltaTime * 20f;
			m_imgLight.transform.Rotate(m_vector3Rotate);
		}	
	}
	public void showValueScale()
	{
		m_charGenerator.gameObject.SetActive(true);
		m_charGenerator.transform.localScale = Vector3.zero;
		// Grows from zero to full size over one second, starting after a one-second delay, with a
		// cubic ease-in.
		m_tweenCharScale = m_charGenerator.transform.DOScale(1.0f,1.0f).SetDelay(1.0f).SetEase(Ease.InCubic) ;
	}

	private void OnDestroy()
	{
		if( m_tweenCharScale != null )
		{
			m_tweenCharScale.Kill();m_tweenCharScale = null;
		}
	}

	private void setScore( uint iScore )
	{
		m_charGenerator.gameObject.SetActive(true);
		// "n0" adds group separators and no decimals, so 12345 shows as 12,345 under a culture
		// that uses commas.
		m_charGenerator.ShowWords( iScore.ToString("n0") );
	}

	public void setSelectGiftScore( uint iValue  )
	{
		setScore( iValue );
		setGiftStatus(true);
		showValueScale();
		m_imgLight.gameObject.SetActive(true);
	}
	public void setBlackGiftScore( uint iScore  )
	{
		setScore( iScore  );
		setGiftBoxStatus( E_GIFT_SPRITE.GIFT_BLACK_BOX );
		m_imgLight.gameObject.SetActive(false);
	}

	public void AddEventClickBtn( UnityEngine.Events.UnityAction _event )
	{
		// Removing first means repeated calls with the same handler leave it registered only once.
		m_btnClick.onClick.RemoveListener( _event );
		m_btnClick.onClick.AddListener( _event );
	}

	public void setGiftStatus( bool bOPen )
	{
		if( bOPen )
		{
			setGiftBoxStatus( E_GIFT_SPRITE.GIFT_OPEN );
		}
		else
		{
			setGiftBoxStatus( E_GIFT_SPRITE.GIFT_BOX );
		}
	}

	private void setGiftBoxStatus( E_GIFT_SPRITE eGift )
	{
		m_imgGift.sprite =  m_arySprite[(int)eGift];
		// Resizes the image to the new sprite's own size, since the three sprites may differ.
		m_imgGift.SetNativeSize();

	}
}
