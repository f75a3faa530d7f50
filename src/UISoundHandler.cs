/*
 * Plays UI sounds by key. playSound loads the clip from NBAssetBundleManager and hands it to the
 * AudioSourceManager that Awake fetched from the same GameObject, which RequireComponent keeps
 * present.
 */
using UnityEngine;
using renrivel;

[RequireComponent(typeof(AudioSourceManager))]
public class UISoundHandler : MonoBehaviourSingleton<UISoundHandler>
{

    private AudioSourceManager asManager;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void Awake()
    {
        asManager = GetComponent<AudioSourceManager>();
    }

    public void StopAllSound()
    {
        if (asManager != null)
        {
            asManager.stopAllSound();
        }
    }

    public AudioSource playSound(string key, UnityEngine.Audio.AudioMixerGroup forceGroup = null, bool loop = false)
    {
        // Two gates apply: this GameSound preference, which defaults to 1, and the static toggle
        // checked inside AudioSourceManager.play.
        if (PlayerPrefs.GetInt("GameSound", 1) != 1)
        {
            return null;
        }

        Debug.Log("----------- PlaySound:" + key);
        var asBundleManager = NBAssetBundleManager.GetSingleton();

        AudioClip clip = asBundleManager.LoadAsset<AudioClip>(key);
        if (clip != null)
        {
            return asManager.play(clip, loop, 1, 1, forceGroup);
        }
        return null;
    }
}
