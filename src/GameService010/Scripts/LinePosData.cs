/*
 * Registers twenty payline paths with a CLineManager at startup and then runs a show, fade-out and
 * reset cycle for them. The path set is chosen by a serialized int. showRoute clears the finished
 * flag and starts one animation per requested line. The manager then calls onShowEnd, which
 * enables score display and, after a short delay, starts a fade-out. The manager's fade-out
 * callback, onFadeOutEnd, sets the flag again, and callers read it through _bOnShowEnd. Start must
 * run before setLineSprite, because only Start fills the per-line start and end image caches.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using Public;

namespace GameService010
{
    /// <summary>
    /// Holds the two path tables and the sprites for normal and free game, so one component can
    /// restyle every line, its end pieces and its number images together.
    /// </summary>
    public class LinePosData : MonoBehaviour
    {
        /// <summary>
        /// Line管理
        /// </summary>
        public CLineManager m_LineManager;

        /// <summary>
        /// 線番号Image
        /// </summary>
        public Image[] m_imageLineNumber;

        /// <summary>
        /// Line表示編集用スプライト
        /// </summary>
        public Sprite m_spriteNStart;
        /// <summary>
        /// setLineSprite puts these two on the start and end images when isFreeGame is false; the F
        /// pair that follows is used when it is true.
        /// </summary>
        public Sprite m_spriteNEnd;
        public Sprite m_spriteFStart;
        public Sprite m_spriteFEnd;
        /// <summary>
        /// setLineSprite hands m_spriteNormalLine or m_spriteFreeGameLine to the manager for the
        /// line bodies, and puts the Light sprites on the number images.
        /// </summary>
        public Sprite m_spriteNormalLine;
        public Sprite m_spriteFreeGameLine;
        public Sprite m_spriteNormalLight;
        public Sprite m_spriteFreeGameLight;

        /// <summary>
        /// Line本体
        /// </summary>
        [SerializeField]
        private GameObject m_LineObj;

        /// <summary>
        /// 25Line=1,10Line=0を設定
        /// </summary>
        [SerializeField]
        private int m_iData;

        /// <summary>
        /// Lineの演出が終了しているか
        /// </summary>
        private bool m_bOnShowEnd = true;

        /// <summary>
        /// Caches the Image of each line's start and end object. The size of 20 matches the 20
        /// addLine calls in either path table and the loop counts in Start and setLineSprite.
        /// </summary>
        private Image[] m_LineStart = new Image[20];
        private Image[] m_LineEnd = new Image[20];

        /// <summary>
        /// Reads true before any showRoute call. It stays false from showRoute until the manager
        /// reports that its fade-out has ended.
        /// </summary>
        public bool _bOnShowEnd
        {
            get { return m_bOnShowEnd; }
        }

        /// <summary>
        /// Order matters here: the paths are added first, then the callbacks are registered, then
        /// the start and end objects for indices 0 to 19 are looked up. Those objects are read from
        /// the manager after the paths exist.
        /// </summary>
        void Start()
        {
            // 座標リセット
            Transform transField = transform;
            // Every point in both path tables lies between x = -450 and 450 around (0, 0), so the
            // transform is set to the origin and unit scale before the paths are used.
            transField.localPosition = new Vector3(0f, 0f, 0f);
            transField.localScale = new Vector3(1f, 1f, 1f);

            if (m_iData == 0) { Add_10_Line(); }
            else if (m_iData == 1) { Add_25_Line(); }
            else { Add_10_Line(); }

            // onShowEnd runs when the manager has shown every requested line, and onFadeOutEnd
            // runs when its fade-out finishes. Together they close the cycle that showRoute opens.
            m_LineManager.SetDelegateShowAllLineEnd(onShowEnd);
            m_LineManager.SetDelegateShowAllFadeOutEnd(onFadeOutEnd);
            for (int i = 0; i < 20; i++)
            {
                // If an object returned here has no Image component, the cached entry is null, and
                // setLineSprite would then fail when it assigns a sprite to it.
                m_LineStart[i] = m_LineManager.GetLineStartGameObject(i).GetComponent<Image>();
                m_LineEnd[i] = m_LineManager.GetLineEndGameObject(i).GetComponent<Image>();
            }

            // Moves m_LineObj up to this object's parent, so from now on it no longer follows this
            // transform.
            m_LineObj.transform.SetParent(transField.parent);
        } // Start()

        /// <summary>
        /// 10ライン分の位置を設定
        /// </summary>
        void Add_10_Line()
        {
            //1行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, 0f) , new Vector3(450f, 0f) }, 0);
            //2行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, 195f), new Vector3(450f, 195f) }, 0);
            //3行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, -140f), new Vector3(450f, -140f) }, 0);
            //4行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, 245f), new Vector3(0f, -140f), new Vector3(450f, 245f) }, 0);
            //5行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, -190f), new Vector3(0f, 190f), new Vector3(450f, -190f) }, 0);
            //6行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, 50f), new Vector3(-300f, 50f), new Vector3(-200f, 160f), new Vector3(200f, 160f), new Vector3(300f, 50f), new Vector3(450f, 50f) }, 0);
            //7行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, -45f), new Vector3(-300f, -45f), new Vector3(-200f, -120f), new Vector3(200f, -120f), new Vector3(300f, -45f), new Vector3(450f, -45f) }, 0);
            //8行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, 150f), new Vector3(-175f, 150f), new Vector3(175f, -90f), new Vector3(450f, -90f) }, 0);
            //9行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, -100f), new Vector3(-175f, -100f), new Vector3(175f, 145f), new Vector3(450f, 145f) }, 0);
            //10行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, 100f), new Vector3(-350f, 20f), new Vector3(-170f, 170f), new Vector3(175f, -140f), new Vector3(300f, 10f), new Vector3(450f, 100f) }, 0);
            //11行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, 50f), new Vector3(-175f, -140f), new Vector3(175f, 190f), new Vector3(300f, 50f), new Vector3(450f, 50f) }, 0);
            //12行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, 245f), new Vector3(-175f, 30f), new Vector3(175f, 30f), new Vector3(450f, 245f) }, 0);
            //13行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, -190f), new Vector3(-175f, -30f), new Vector3(175f, -30f), new Vector3(450f, -190f) }, 0);
            //14行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, 145f), new Vector3(-300f, 145f), new Vector3(-190f, 40f), new Vector3(0f, 190f), new Vector3(190f, 40f), new Vector3(300f, 145f), new Vector3(450f, 145f) }, 0);
            //15行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, -90f), new Vector3(-300f, -90f), new Vector3(-190f, 20f), new Vector3(0f, -150f), new Vector3(190f, 20f), new Vector3(300f, -90f), new Vector3(450f, -90f) }, 0);
            //16行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, 0f), new Vector3(-180f, 0f), new Vector3(0f, 180f), new Vector3(180f, 0f), new Vector3(450f, 0f) }, 0);
            //17行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, -40f), new Vector3(-180f, -40f), new Vector3(0f, -180f), new Vector3(180f, -40f), new Vector3(450f, -40f) }, 0);
            //18行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, 190f), new Vector3(-180f, 190f), new Vector3(0f, -140f), new Vector3(180f, 190f), new Vector3(450f, 190f) }, 0);
            //19行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, -140f), new Vector3(-180f, -140f), new Vector3(0f, 190f), new Vector3(180f, -140f), new Vector3(450f, -140f) }, 0);
            //20行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, 100f), new Vector3(-350f, 30f), new Vector3(-180f, 180f), new Vector3(0f, -160f), new Vector3(180f, 180f), new Vector3(350f, 30f), new Vector3(450f, 100f) }, 0);
        } // Add_10_Line()
        /// <summary>
        /// 25ライン分の位置を設定
        /// </summary>
        void Add_25_Line()
        {
            //1行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, -5f), new Vector3(450f, -5f) }, 0);
            //2行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, 188f), new Vector3(450f, 188f) }, 0);
            //3行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, -152f), new Vector3(450f, -152f) }, 0);
            //4行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, 245f), new Vector3(0f, -140f), new Vector3(450f, 245f) }, 0);
            //5行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, -207f), new Vector3(0f, 190f), new Vector3(450f, -207f) }, 0);
            //6行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, 45f), new Vector3(-300f, 45f), new Vector3(-200f, 160f), new Vector3(200f, 160f), new Vector3(300f, 45f), new Vector3(450f, 45f) }, 0);
            //7行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, -55f), new Vector3(-300f, -55f), new Vector3(-200f, -120f), new Vector3(200f, -120f), new Vector3(300f, -55f), new Vector3(450f, -55f) }, 0);
            //8行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, 142f), new Vector3(-175f, 142f), new Vector3(175f, -90f), new Vector3(450f, -90f) }, 0);
            //9行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, -103f), new Vector3(-175f, -103f), new Vector3(175f, 145f), new Vector3(450f, 145f) }, 0);
            //10行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, 100f), new Vector3(-350f, 20f), new Vector3(-170f, 170f), new Vector3(175f, -140f), new Vector3(300f, 10f), new Vector3(450f, 100f) }, 0);
            //11行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, 50f), new Vector3(-175f, -140f), new Vector3(175f, 190f), new Vector3(300f, 40f), new Vector3(450f, 40f) }, 0);
            //12行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, 233f), new Vector3(-175f, 30f), new Vector3(175f, 30f), new Vector3(450f, 233f) }, 0);
            //13行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, -207f), new Vector3(-175f, -30f), new Vector3(175f, -30f), new Vector3(450f, -207f) }, 0);
            //14行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, 140f), new Vector3(-300f, 140f), new Vector3(-190f, 40f), new Vector3(0f, 190f), new Vector3(190f, 40f), new Vector3(300f, 140f), new Vector3(450f, 140f) }, 0);
            //15行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, -105f), new Vector3(-300f, -105f), new Vector3(-190f, 20f), new Vector3(0f, -150f), new Vector3(190f, 20f), new Vector3(300f, -105f), new Vector3(450f, -105f) }, 0);
            //16行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, -7f), new Vector3(-180f, -7f), new Vector3(0f, 180f), new Vector3(180f, -7f), new Vector3(450f, -7f) }, 0);
            //17行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, -55f), new Vector3(-180f, -55f), new Vector3(0f, -180f), new Vector3(180f, -55f), new Vector3(450f, -55f) }, 0);
            //18行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, 190f), new Vector3(-180f, 190f), new Vector3(0f, -140f), new Vector3(180f, 190f), new Vector3(450f, 190f) }, 0);
            //19行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, -150f), new Vector3(-180f, -150f), new Vector3(0f, 190f), new Vector3(180f, -150f), new Vector3(450f, -150f) }, 0);
            //20行目
            m_LineManager.addLine(new Vector3[] { new Vector3(-450f, 90f), new Vector3(-350f, 30f), new Vector3(-180f, 180f), new Vector3(0f, -160f), new Vector3(180f, 180f), new Vector3(350f, 30f), new Vector3(450f, 90f) }, 0);
        } // Add_25_Line()

        /// <summary>
        /// ラインを表示
        /// </summary>
        /// <param name="Route"></param>
        public void showRoute(List<int> Route)
        {
            // Cleared before any animation starts, so a caller polling _bOnShowEnd sees the show
            // as running even if Route is empty. An empty Route starts nothing here, so the flag
            // stays false until the manager calls onFadeOutEnd.
            m_bOnShowEnd = false;
            //押された線背景を表示
            foreach (int no in Route)
            {
                // Route holds 1-based line numbers; for example, number 3 animates path index 2
                // and enables m_imageLineNumber[2]. A 0 or a number larger than the array length
                // throws. A duplicate number starts the same line's animation again.
                m_LineManager.RunLineAnimation(no - 1);
                m_imageLineNumber[no - 1].enabled = true;
            }
        } // showRoute()

        /// <summary>
        /// ラインを閉じる
        /// </summary>
        public void closeLine()
        {
            // Hides only the number images; the line animations and the start and end images are
            // left as they are.
            foreach (Image line in m_imageLineNumber)
            {
                if (line.enabled == true){ line.enabled = false; }
            }
        } // closeLine()

        /// <summary>
        /// FreeGame中かどうかで切り替え
        /// </summary>
        /// <param name="isFreeGame"></param>
        public void setLineSprite(bool isFreeGame)
        {
            // The else-if on false covers every remaining case, so exactly one branch always runs.
            // Both branches end with every number image hidden and restyled.
            if (isFreeGame == true)
            {
                // In free game the line sprite is changed before the numbers are closed; the
                // normal branch closes them first. Either way, the end state is the same.
                m_LineManager.setChangeLineSprite(m_spriteFreeGameLine);
                closeLine();

                // L字
                for (int i = 0; i < 20; i++)
                {
                    // Uses the caches filled in Start, so calling this before Start has run throws
                    // on the null entries.
                    m_LineStart[i].sprite = m_spriteFStart;
                    m_LineEnd[i].sprite = m_spriteFEnd;
                }
                // 数字
                foreach (Image num in m_imageLineNumber)
                {
                    num.sprite = m_spriteFreeGameLight;
                }
            }
            else if (isFreeGame == false)
            {
                closeLine();
                m_LineManager.setChangeLineSprite(m_spriteNormalLine);

                for (int i = 0; i < 20; i++)
                {
                    m_LineStart[i].sprite = m_spriteNStart;
                    m_LineEnd[i].sprite = m_spriteNEnd;
                }
                foreach (Image num in m_imageLineNumber)
                {
                    num.sprite = m_spriteNormalLight;
                }

            }

        } // setLineSprite()


        /// <summary>
        /// Runs as the manager's all-lines-shown callback. It reaches the normal game through the
        /// GameService010Main singleton so the score can be shown while the lines are still
        /// visible.
        /// </summary>
        private void onShowEnd()
        {
            // 全部が表示された後
            GameService010Main.Instance.m_normalGame._bCanShowScore = true; // 得点表示できる状態にする

            Coroutine lco = StartCoroutine(fadeOutLine());
        }
        /// <summary>
        /// Waits 0.3 seconds after the show ends and then asks the manager to fade out. When that
        /// fade-out completes, the manager calls onFadeOutEnd through the delegate registered in
        /// Start.
        /// </summary>
        private IEnumerator fadeOutLine()
        {
            yield return new WaitForSeconds(0.3f);
            m_LineManager.FadeOut(10, 0.1f, 0.03f);
        }

        private void onFadeOutEnd()
        {
            // Closes the cycle started by showRoute: _bOnShowEnd reads true again only from this
            // point on.
            m_bOnShowEnd = true;
        } 
    } // class LinePosData
}//namespace GameService010
