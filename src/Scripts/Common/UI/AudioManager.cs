/*
 * Keeps one persistent AudioManager, created from the Prefabs/UI/AudioManager resource on first
 * use, and plays the button click only while userData.audioSwitcher is on.
 */
using DG.Tweening;
using UnityEngine;

public class AudioManager : MonoBehaviour
{

    static private AudioManager instance = null;

    // 音效
    [SerializeField] private AudioClip btn_click;
    private AudioSource efxSource = null;

    public static AudioManager Instance()
    {
        if (instance == null)
        {
            GameObject Prefab = Resources.Load<GameObject>("Prefabs/UI/AudioManager");
            // Instantiating runs the prefab's Awake, which sets instance before the return below.
            GameObject obj = Instantiate(Prefab);
        }
        return instance;
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
        efxSource = gameObject.GetComponent<AudioSource>();
    }

    public void PlayBtnClick()
    {
        if (NetManager.Instance().userData.audioSwitcher)
        {
            efxSource.PlayOneShot(btn_click, 1f);
        }
    }
}
