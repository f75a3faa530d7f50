/*
 * Adds a click listener to each listed button, and the listener plays that button's sound through
 * UISoundHandler.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class MapButtonNameToSoundKey
{
    public Button button = null;
    public string soundKey = null;
}

public class ButtonSoundHandler : MonoBehaviour
{
    public MapButtonNameToSoundKey[] OnClickHandleList;

    public const string COMMON_BUTTON_CLICK_SOUND_KEY = "UIAudios/BtnSnd";

    public void Start()
    {
        LaterSignSound();
    }

    /// <summary>
    /// Each call adds another listener, so calling it again makes one click play the sound twice.
    /// </summary>
    public void LaterSignSound()
    {
        foreach (var handler in OnClickHandleList)
        {
            if (handler.button != null)
            {
                // An empty key falls back to the common click sound; a null key throws here.
                string soundKey = handler.soundKey.Equals(string.Empty) ? COMMON_BUTTON_CLICK_SOUND_KEY : handler.soundKey;

                handler.button.onClick.AddListener(
                    delegate
                    {
                        UISoundHandler.GetSingleton().playSound(soundKey);
                    }
                    );
            }
        }
    }
}
