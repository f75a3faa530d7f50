/*
 * Pools AudioSource components on this GameObject so clips can play without adding a component for
 * each sound. play takes a source from _pool or adds a new one, and registers each new source by a
 * generated name in _maps. It then puts the source on _used, and Update moves each finished source
 * from _used back to _pool. stop and stopAllSound end playback early through the same reclaim
 * step. A static flag gates every play call across all instances; Awake loads it from PlayerPrefs
 * and ToggleSound flips it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class AudioSourceManager : MonoBehaviour
{
    [SerializeField]
    public AudioMixerGroup defaultAudioMixerGroup;
    /// <summary>
    /// Counter for this manager's source names; it rises once for each newly created source and
    /// never for a reused one.
    /// </summary>
    public int audioId { get; private set; }
    public string othername { get; private set; }
    private LinkedList<AudioSource> _pool = new LinkedList<AudioSource>();
    private LinkedList<AudioSource> _used = new LinkedList<AudioSource>();
    private Dictionary<string, AudioSource> _maps = new Dictionary<string, AudioSource>();
    private string generateAudioSourceName()
    {
        // Post-increment: with othername AudioSourceManager0, the first two sources are named
        // AudioSourceManager0_0 and AudioSourceManager0_1.
        return othername + "_" + audioId++;
    }

    private static int audioSourceManagerId = 0;

    private static string generateAudioSourceManagerName()
    {
        return "AudioSourceManager" + audioSourceManagerId++;
    }

    private void Awake()
    {
        othername = generateAudioSourceManagerName();
        // Every instance's Awake reloads the shared static flag; a missing key defaults to 1,
        // which means sound on.
        isEnableSound = PlayerPrefs.GetInt("SOUND_TOGGLE", 1) == 1;
    }

    public static bool isEnableSound = false;

    public static void ToggleSound()
    {
        isEnableSound = !isEnableSound;
        PlayerPrefs.SetInt("SOUND_TOGGLE", isEnableSound ? 1 : 0);
        if (isEnableSound)
        {
            UISoundHandler.GetSingleton().playSound("OnButtonClick");
        }
    }

    // Use this for initialization
    void Start ()
    {
       
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (_used.Count > 0)
        {
            LinkedListNode<AudioSource> node = _used.First;
            while (node != null)
            {
                // Next is read before reclaiming because Remove detaches the node and clears its
                // links, which would end the walk early.
                LinkedListNode<AudioSource> nextNode = node.Next;
                if (!node.Value.isPlaying)
                {
                    reclaimAudioSource(node);
                }
                node = nextNode;
            }
        }
	}

    private AudioSource getAudioSouce()
    {
        AudioSource now = null;
        if(_pool.Count > 0)
        {
            // Taking from the end makes reuse last-in, first-out.
            now = _pool.Last.Value;
            _pool.RemoveLast();
        }
        // Also true when a pooled component has been destroyed, because Unity's null check treats
        // it as null; a fresh component is added then.
        if(now == null)
        {
            now = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
            string name = generateAudioSourceName();
            _maps.Add(name, now);
        }

        return now;
    }

    private void reclaimAudioSource(LinkedListNode<AudioSource> node)
    {
        if(node != null)
        {
            node.Value.clip = null;
            _used.Remove(node);
            _pool.AddLast(node.Value);
        }
    }

    public AudioSource play(AudioClip clip, bool loop = false, float pitch = 1, float volume = 1, AudioMixerGroup forceGroup = null)
    {
        if (!isEnableSound) return null;

        if(clip != null)
        {
            AudioSource now = getAudioSouce();
            if(now != null)
            {
                now.clip = clip;
                now.outputAudioMixerGroup = forceGroup == null ? defaultAudioMixerGroup : forceGroup;
                now.loop = loop;
                now.pitch = pitch;
                now.volume = volume;
                now.Play();

                // Added after Play so Update, which reclaims anything not playing, leaves it alone
                // until the clip ends or the source is stopped.
                _used.AddLast(now);
                return now;
            }
        }

        return null;
    }

    public void stopAllSound()
    {
        foreach (KeyValuePair<string, AudioSource> kv in _maps)
        {
            AudioSource now = kv.Value;
            if(now != null && now.isPlaying)
            {
                // Find is a linear search; reclaim changes only _used and _pool, so enumerating
                // _maps stays valid.
                LinkedListNode<AudioSource> node = _used.Find(now);
                if(node != null)
                {
                    now.Stop();
                    reclaimAudioSource(node);
                }
            }
        }
    }

    public bool stop(string name)
    {
        AudioSource now = null;
        _maps.TryGetValue(name, out now);
        if(now != null && now.isPlaying)
        {
            LinkedListNode<AudioSource> node = _used.Find(now);
            if (node != null)
            {
                now.Stop();
                reclaimAudioSource(node);
                return true;
            }
        }

        return false;
    }

}
