/*
 * Switches the screen between the normal and free-game looks with DOTween fades. enterFreeGame
 * plays the full entry the first time and only the round banner on later calls, and exitFreeGame
 * fades the free-game layer out. Both end in onCompleteAnimation, which sets m_bIntoFreeGame,
 * clears m_bOnAnimation, chooses which images stay enabled and picks the music. m_bOnAnimation
 * stays true while any of these sequences runs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace GameService010
{
    public class ChangeBackground : MonoBehaviour
    {
        public Image m_imageNormalBG;

        public Image m_imageNormalOutLine;

        public Image m_imageFreeGameBG;

        public Image m_imageFreeGameOutLine;

        public Image m_imageFreeGameScroll;

        public Image m_imageFreeGameCount;

        public Sprite[] m_spriteCount;

        /// <summary>
        /// Set only when an enter or exit sequence completes, so an enterFreeGame call during the 4
        /// s entry still takes the full entry path.
        /// </summary>
        public bool m_bIntoFreeGame;

        public bool m_bOnAnimation;

        /// <summary>
        /// Rounds of zero or less do nothing. Round values other than 10, 15 and 20 leave the count
        /// sprite unchanged.
        /// </summary>
        public void enterFreeGame(int totalCount, int currentRound)
        {
            if (currentRound <= 0)
            {
                return;
            }
            this.m_bOnAnimation = true;
            SoundMgr.Instance.PlaySound(SoundMgr.Instance.m_clipFGIcon, 1f);
            this.m_imageFreeGameScroll.enabled = true;
            this.m_imageFreeGameCount.enabled = true;
            if (!this.m_bIntoFreeGame)
            {
                this.playEnterAnimation();
            }
            else
            {
                // Already in free game: only the scroll and count fade in over 1 s, hold, then
                // fade out from 3 s to 4 s.
                Sequence sequence = DOTween.Sequence();
                sequence.Append(this.m_imageFreeGameScroll.DOFade(1f, 1f).SetEase(Ease.Linear))
                    .Join(this.m_imageFreeGameCount.DOFade(1f, 1f).SetEase(Ease.Linear))
                    .Insert(3f, this.m_imageFreeGameScroll.DOFade(0f, 1f).SetEase(Ease.Linear))
                    .Join(this.m_imageFreeGameCount.DOFade(0f, 1f).SetEase(Ease.Linear))
                    .OnComplete(delegate
                    {
                        this.m_bOnAnimation = false;
                    });
            }
            switch (currentRound)
            {
                case 10:
                    this.m_imageFreeGameCount.sprite = this.m_spriteCount[0];
                    break;
                case 15:
                    this.m_imageFreeGameCount.sprite = this.m_spriteCount[1];
                    break;
                case 20:
                    this.m_imageFreeGameCount.sprite = this.m_spriteCount[2];
                    break;
            }
            // The +1 here and the -1 in setFreeGameCount cancel out, so a totalCount of 10 shows
            // "X10".
            this.setFreeGameCount(totalCount + 1);
        }

        public void exitFreeGame()
        {
            this.m_imageNormalBG.enabled = true;
            this.m_imageNormalOutLine.enabled = true;
            GameService010Main.Instance.m_LinePosData.setLineSprite(false);
            // The normal background is enabled first, so it sits under the free-game layer while
            // that layer fades out over 4 s.
            Sequence sequence = DOTween.Sequence();
            sequence.Append(this.m_imageFreeGameBG.DOFade(0f, 4f).SetEase(Ease.Linear))
                .Join(this.m_imageFreeGameOutLine.DOFade(0f, 4f).SetEase(Ease.Linear))
                .OnComplete(delegate
                {
                    this.onCompleteAnimation(false);
                });
        }

        public void setFreeGameCount(int totalCount)
        {
            GameService010Main.Instance.m_GameControlMgr.showCustomize(true, "X" + (totalCount - 1));
        }

        private void playEnterAnimation()
        {
            this.m_imageFreeGameBG.enabled = true;
            this.m_imageFreeGameOutLine.enabled = true;
            GameService010Main.Instance.m_LinePosData.setLineSprite(true);
            Sequence sequence = DOTween.Sequence();
            // The backgrounds fade in over 4 s while the scroll and count fade in over 1 s and
            // back out from 3 s, so everything ends together at 4 s.
            sequence.Append(this.m_imageFreeGameBG.DOFade(1f, 4f).SetEase(Ease.Linear))
                .Join(this.m_imageFreeGameOutLine.DOFade(1f, 4f).SetEase(Ease.Linear))
                .Join(this.m_imageFreeGameScroll.DOFade(1f, 1f).SetEase(Ease.Linear))
                .Join(this.m_imageFreeGameCount.DOFade(1f, 1f).SetEase(Ease.Linear))
                .Insert(3f, this.m_imageFreeGameScroll.DOFade(0f, 1f).SetEase(Ease.Linear))
                .Insert(3f, this.m_imageFreeGameCount.DOFade(0f, 1f).SetEase(Ease.Linear))
                .OnComplete(delegate
                {
                    this.onCompleteAnimation(true);
                });
        }

        private void onCompleteAnimation(bool enterFreeGame)
        {
            this.m_bIntoFreeGame = enterFreeGame;
            this.m_bOnAnimation = false;
            this.m_imageNormalBG.enabled = !enterFreeGame;
            this.m_imageNormalOutLine.enabled = !enterFreeGame;
            this.m_imageFreeGameBG.enabled = enterFreeGame;
            this.m_imageFreeGameOutLine.enabled = enterFreeGame;
            // The scroll and count are hidden after every sequence, and enterFreeGame enables them
            // again on each call.
            this.m_imageFreeGameScroll.enabled = false;
            this.m_imageFreeGameCount.enabled = false;
            if (enterFreeGame)
            {
                SoundMgr.Instance.PlayFGMusic();
                return;
            }
            GameService010Main.Instance.m_GameControlMgr.showCustomize(false, string.Empty);
            SoundMgr.Instance.PlayBGMusic();
        }
    }
}
