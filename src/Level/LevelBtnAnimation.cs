using UnityEngine;
using UnityEngine.Events;

public class LevelBtnAnimation : MonoBehaviour {

    public delegate void LevelBtn_OpenState();
    /// <summary>
    /// Callbacks assigned from outside; either may be left null, and the methods below then just
    /// skip the call.
    /// </summary>
    public UnityEngine.Events.UnityAction m_LevelBtn_OpenState;
    public UnityEngine.Events.UnityAction m_EndAnimation;

    [SerializeField]
    private AudioClip m_audioClipSound;
    void Start()
    {
        // The sound plays only when a clip was assigned.
        if (m_audioClipSound != null)
        {
			AudioPlayer au = SoundPlayer.PlaySound((AudioClip)m_audioClipSound,SoundPlayer.FadeType.None,SoundPlayer.SoundType.Sound,30,1f);
        }
    }
    public void OnEndAnimation()
    {
        // The end callback runs before the object is deactivated, so listeners still see it
        // active.
        if (m_EndAnimation != null)
        {
            m_EndAnimation();
        }
        gameObject.SetActive(false);
    }
	public void AppearOtherObject()
	{
		if (m_LevelBtn_OpenState != null)
		{
            m_LevelBtn_OpenState();
		}
	}		
}
