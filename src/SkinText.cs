/*
 * Applies theme-specific color, font size and outline state to a Text. Awake saves the authored
 * look as Default, and UpdateSkin falls back to it when no Data entry matches UISystem's UITheme.
 * UpdateSkin runs at Start and is public so the theme can be reapplied later.
 */
using System;
using renrivel;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class SkinText : MonoBehaviour
{
    [Serializable]
    public class SkinTextData
    {
        public string name;
        public Color Color = Color.black;
        public int fontSize = 0;
        public bool hasOutline = false;
    }

    public SkinTextData[] Data;

    private SkinTextData Default;

    /// <summary>
    /// Awake runs before Start, so Default captures the authored values before UpdateSkin changes
    /// them.
    /// </summary>
    void Awake()
    {
        var text = GetComponent<Text>();
        Default = new SkinTextData()
        {
            Color = text.color,
            fontSize = text.fontSize,
            hasOutline = GetComponent<Outline>() != null
        };
    }


    // Use this for initialization
    void Start ()
    {
        UpdateSkin();
    }

    public void UpdateSkin()
    {
        foreach (var skindata in Data)
        {
            if (UISystem.GetSingleton().UITheme.Equals(skindata.name))
            {
                SetSkin(skindata);
                return;
            }
        }

        SetSkin(Default);
    }

    private void SetSkin(SkinTextData skin)
    {
        var text = GetComponent<Text>();
        text.color = skin.Color;
        // A fontSize of 0 or less leaves the size unchanged, and fonts named "Arial" are never
        // resized.
        if (skin.fontSize > 0 && !text.font.name.Equals("Arial"))
        {
            text.fontSize = skin.fontSize;
        }

        var outline = GetComponent<Outline>();
        // An existing Outline is only switched on or off; none is ever added.
        if (outline != null)
        {

            outline.enabled = skin.hasOutline;
        }
    }


    // Update is called once per frame
    void Update () {
		
	}
}
