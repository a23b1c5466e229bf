/*
 * Plays a small box-opening effect and a horizontal page-switch tween on this object. showOpenAni
 * saves a callback, then starts the Animator clip, the star effect and a reward sound. onAniEnd is
 * public and not called here; it turns the Animator off and runs the saved callback. stopOpenAni
 * cuts the sound and hides the effect. Update is the only thing that advances the page-switch
 * tween.
 */
using UnityEngine;
using UnityEngine.Events;
using AcTween;
using OnlineSystem.SharedFramework;
using OnlineSystem.Shell;
using Utility;


public class COpenAni : MonoBehaviour
{
  [SerializeField]
  private Animator m_aniOpen;  //小開啟箱包特效ＡＮＩ

  [SerializeField]
  private GameObject m_Stars;   //小開啟箱包時Sars特效

  private UnityEngine.Events.UnityAction m_endCallback;  
 
  [SerializeField]
  private AudioClip m_acRewardSound;
  private AudioPlayer m_asRewardSound;

  private CAcTweenCore m_SwitchPageAni = new CAcTweenCore(1f,0f, 1f);

  public void showOpenAni(UnityAction _endCallback)
  {
    // The callback is kept for onAniEnd; calling showOpenAni again before the end replaces it.
    m_endCallback = _endCallback;
    m_aniOpen.enabled = true;
    m_Stars.SetActive(true);

    // Normalized time 0 on layer 0 restarts the clip from its first frame, even if it was already
    // mid-play.
    m_aniOpen.Play("OpenAni", 0, 0);
    // The player is kept so stopOpenAni can end the sound early.
    m_asRewardSound = SoundPlayer.PlaySound(m_acRewardSound, SoundPlayer.FadeType.None, 
                                            SoundPlayer.SoundType.Sound, 30, 0.2f);
  }

  public void onAniEnd()
  {
    m_aniOpen.enabled = false;

    if (m_endCallback != null)
      m_endCallback();
  }

  public void stopOpenAni()
  {
    if (m_asRewardSound != null)
    {
      m_asRewardSound.Stop();
      // Clearing the reference makes a second stopOpenAni call skip the sound.
      m_asRewardSound = null;
    }
    m_Stars.SetActive(false);
    m_aniOpen.enabled = false;
  }

  public void showSwitchOutPage(UnityAction _acSwitchPageOut)
  {
    // The X scale goes from 0 to 1 over 0.15 s, and the callback runs when the tween ends;
    // showSwitchInPage runs the same tween from 1 to 0.
    m_SwitchPageAni.setTargetValue( 0f, 1f )
                   .setDurationTime( 0.15f )
                   .setUpdateCallBack(setBGScale )
                   .setAniEndCallBack(_acSwitchPageOut )
                   .playTween(true);
  }

  public void showSwitchInPage(UnityAction _acSwitchPageIn)
  {
    m_SwitchPageAni.setTargetValue( 1f, 0f )
                   .setDurationTime( 0.15f )
                   .setUpdateCallBack(setBGScale )
                   .setAniEndCallBack(_acSwitchPageIn )
                   .playTween(true);
  }

  private void setBGScale(float _fScale)
  {
    this.transform.localScale = new Vector3(_fScale,1f,1f);
  }

  private void Update()
  {
    // The tween only moves through this per-frame call, so it pauses while the component is
    // disabled.
    m_SwitchPageAni.UpdateTween(false);
  }
};
