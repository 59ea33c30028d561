/*
 * Plays music clips through one AudioSource. It keeps the source muted while musicSwitcher is off
 * or rtmpSpeaking is set, checking in Awake and then every frame.
 */
using UnityEngine;

public class AlvaraSoundPlayer : MonoBehaviour
{
    //Audio available
    public AudioClip[] sounds;
    //Audio Source on speaker
    public AudioSource player;

    //是否静音
    bool muteState;

    //play sound
    public void PlaySound(AudioClip theClip)
    {
        // Stopping first means a new clip always replaces the current one.
        if (player.isPlaying)
        {
            player.Stop();
        }
        player.clip = theClip;
        player.Play();
    }

    private void Awake()
    {
        // muteState starts false, so player.mute is written only when the wanted state differs.
        if (muteState != !(NetManager.Instance().userData.musicSwitcher && !NetManager.Instance().userData.rtmpSpeaking))
        {
            muteState = !muteState;
            player.mute = muteState;
        }
    }

    void Update()
    {
        if (muteState != !(NetManager.Instance().userData.musicSwitcher && !NetManager.Instance().userData.rtmpSpeaking))
        {
            muteState = !muteState;
            player.mute = muteState;
        }
    }
}
