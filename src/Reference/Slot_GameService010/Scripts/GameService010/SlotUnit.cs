// Using..
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace GameService010
{
    public class SlotUnit : MonoBehaviour 
    {
        // Member Variable
        #region ----- Member Variable -----

        [SerializeField] Sprite[] m_sSpriteList;    //슬롯이의 스프라이트 리스트

        Image m_imageMain;
        public RectTransform m_rectTransform; //슬롯의 rect트렌스폼

        public int m_iSpriteIndex; // 스프라이트 인덱스
        public string m_sDirectionTag; //스프라이트가 들어있는 디렉토리 이름 

        public Material m_materialShine;
        #endregion

        // @ Initialization
        #region ===== Initialization ======
        // awake()
        void Awake () 
        {
            // Unity runs Awake during Instantiate for an active object, so SlotBar.Start can use
            // m_rectTransform right after creating the unit.
            m_imageMain = GetComponent<Image>();
            m_rectTransform = GetComponent<RectTransform>();
        }

        void Start()
        {
            // If the tag is not in the pool, TryGetValue sets the array to null, and every later
            // setSprite call returns without changing the image.
            bool b = SpritePool.Instance.m_SpriteDic.TryGetValue(m_sDirectionTag, out m_sSpriteList);

            setSprite(Random.Range(0,12));
        }
        #endregion

		// Method
		#region ===== Method ======
		public void setSprite(int spriteIndex)
		{
            if (m_sSpriteList == null)
                return;

			// spriteIndex must be within the pooled array. SetNativeSize then resizes the rect to
			// match the chosen sprite.
			m_imageMain.sprite = m_sSpriteList[spriteIndex];
			m_imageMain.SetNativeSize();
			m_iSpriteIndex = spriteIndex;
		}

        public void setGrayImage()
        {
            m_imageMain.color = new Color(0.5f, 0.5f, 0.5f, 1);
        }

        public void returnNormal()
        {
            m_imageMain.color = Color.white;
        }

        public void openShine()
        {
            m_imageMain.material = m_materialShine;
            m_imageMain.material.color = Color.white;

            m_imageMain.material.DOFade(3f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetAutoKill(false).SetId("fadeTween").SetEase(Ease.Linear);
        }

        public void closeShine()
        {
            // Kills every tween with this string id, including tweens started by other units'
            // openShine, then drops back to the default material.
            DOTween.Kill("fadeTween");
            m_imageMain.material.color = Color.white;
            m_imageMain.material = null;
        }
        #endregion
    }
}
