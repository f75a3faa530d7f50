/*
 * UI helpers: graying images through a material, instantiating UI prefabs from the "ui" asset
 * bundle under the UISystem object, re-skinning a hierarchy for the current theme, and formatting
 * seconds as clock text. UpdateSkin looks each replacement up by the current asset's name in the
 * bundle named by UISystem's UITheme. Images, pressed-state button sprites and particle materials
 * with no match are left untouched.
 */
using System;
using renrivel;
using UnityEngine;
using UnityEngine.UI;

public class UIUtil
{
	public static void setImagesGray(Transform tf, bool enableGray, float grayScale = 0.2f)
	{
		if(tf)
		{
			// Passing true includes inactive children.
			var imgs = tf.gameObject.GetComponentsInChildren<Image>(true);
			foreach(var img in imgs)
			{
				setImageGray(img, enableGray, grayScale);
			}
		}
	}

	public static void setImageGray(Image img, bool enableGray, float grayScale = 0.2f)
	{
		if(img)
		{
			if(enableGray)
			{
				// A new material copy per call leaves the loaded asset unchanged and lets each
				// image carry its own grayScale.
				Material graySpriteMaterial = UnityEngine.Object.Instantiate(Resources.Load<Material>("Materials/UIGray"));
				graySpriteMaterial.SetFloat("_grayScale", grayScale);
				img.material = graySpriteMaterial;
			}
			else
			{
				// Clearing the material makes the Image use its default UI material again.
				img.material = null;
			}
		}
	}

    public static GameObject LoadUI(string szName, Vector3 position)
    {
        GameObject go = NBAssetBundleManager.GetSingleton().LoadAsset<GameObject>("ui", szName);
        // In release builds this check is skipped.
        GameUtil.Assert(go != null, "can not load asset:" + szName);
        GameObject ret = UnityEngine.Object.Instantiate(go, UISystem.GetSingleton().transform);
        // Vector3.zero means "keep the prefab's own position", so an exact world origin can't be
        // requested here.
        if (!position.Equals(Vector3.zero))
        {
            ret.transform.position = position;
        }
        return ret;
    }

    public static void UpdateSkin(GameObject go)
    {
        {
            // Without includeInactive, only active objects are re-skinned.
            var images = go.GetComponentsInChildren<Image>();
            foreach (Image image in images)
            {
                if (image.sprite != null)
                {
                    var spriteSkin = NBAssetBundleManager.GetSingleton().LoadAsset<Sprite>(UISystem.GetSingleton().UITheme, image.sprite.name);
                    if (spriteSkin != null)
                    {
                        image.sprite = spriteSkin;
                    }
                }
            }
        }

        {
            var buttons = go.GetComponentsInChildren<Button>();
            foreach (Button button in buttons)
            {
                if (button.transition == Selectable.Transition.SpriteSwap)
                {

                    if (button.spriteState.pressedSprite != null)
                    {
                        var sprite = NBAssetBundleManager.GetSingleton().LoadAsset<Sprite>(UISystem.GetSingleton().UITheme, button.spriteState.pressedSprite.name);
                        if (sprite != null)
                        {
                            // Only the pressed sprite is swapped; the other sprites are kept.
                            SpriteState ss = button.spriteState;
                            ss.pressedSprite = sprite;
                            // SpriteState is a struct, so the modified copy has to be assigned
                            // back for the change to take effect.
                            button.spriteState = ss;
                        }
                    }
                }
            }
        }

        {
            var particles = go.GetComponentsInChildren<ParticleSystemRenderer>();
            foreach (var p in particles)
            {
                if (p.material != null)
                {
                    // Unity names instanced materials with a " (Instance)" suffix, which is
                    // stripped so the name matches the bundle asset.
                    var material = NBAssetBundleManager.GetSingleton().LoadAsset<Material>(UISystem.GetSingleton().UITheme, p.material.name.Replace(" (Instance)",string.Empty));
                    if (material != null)
                    {
                        p.material = material;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hours and minutes are not padded; e.g. 3725 seconds gives hour 1, minute 2 and second 5, so
    /// the result is "1:2:05".
    /// </summary>
    public static string GetTimeStr(int seconds)
    {
        int hour = seconds / 3600;
        int minute = (seconds % 3600) / 60;
        int second = seconds % 60;
        return string.Format("{0}:{1}:{2}", hour, minute , second.ToString("D2"));
    }
}
