/*
 * At Start, tints the required Image with the color of the first Data entry whose name equals
 * UISystem's current UITheme. With no match, the authored color stays, and the theme is read only
 * once.
 */
using System;
using renrivel;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class SkinImage : MonoBehaviour
{
    [Serializable]
    public class SkinImageData
    {
        public string name;
        public Color color;
    }
    
    public SkinImageData[] Data;
    
	// Use this for initialization
	void Start ()
	{
	    foreach (var skindata in Data)
	    {
	        if (UISystem.GetSingleton().UITheme.Equals(skindata.name))
	        {
	            GetComponent<Image>().color = skindata.color;
	            break;
	        }
	    }
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
