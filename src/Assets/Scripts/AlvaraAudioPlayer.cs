/*
 * Plays sound-effect clips through one AudioSource. It keeps the source muted while audioSwitcher
 * is off or rtmpSpeaking is set, checking in Awake and then every frame.
 */
using UnityEngine;

public class AlvaraAudioPlayer : MonoBehaviour
{
    //Audio available
    public AudioClip[] sounds;
    //Audio Source on speaker
    public AudioSource player;
    //是否静音
    bool muteState;

    //play sound
    public void playSound(AudioClip theClip)
    {
        // Stopping first means a new clip replaces the one playing rather than being ignored.
        if (player.isPlaying)
        {
            player.Stop();
        }
        player.clip = theClip;
        player.Play();
    }

    private void Awake()
    {
        if(muteState != !(NetManager.Instance().userData.audioSwitcher && !NetManager.Instance().userData.rtmpSpeaking))
        {
            muteState = !muteState;
            player.mute = muteState;
        }
    }

    void Update()
    {
        if (muteState != !(NetManager.Instance().userData.audioSwitcher && !NetManager.Instance().userData.rtmpSpeaking))
        {
            muteState = !muteState;
            player.mute = muteState;
        }
    }
}
