// Stand-in for the engine's UI and event system (not the real UI): components keep their settings, clicks come from the host.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    // Listeners belong to this instance (runtime only, never copied).
    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            listeners.Remove(call);
        }

        public void Invoke()
        {
            foreach (UnityAction a in listeners.ToArray())
            {
                a();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        private void OnEnable()
        {
            if (current == null)
            {
                current = this;
            }
        }
    }

    public class StandaloneInputModule : MonoBehaviour
    {
    }
}

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public float planeDistance = 100f;
        public Camera worldCamera;
        public int sortingOrder;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class Font : Object
    {
        public Font(string name)
        {
            this.name = name;
        }
    }

    public static partial class EngineLoop
    {
        // A pointer click on go: OnPointerClick on each of its IPointerClickHandler components.
        public static void Click(GameObject go)
        {
            foreach (IPointerClickHandler h in go.GetComponents<Component>().OfType<IPointerClickHandler>().ToArray())
            {
                h.OnPointerClick(new PointerEventData(EventSystem.current));
            }
        }
    }
}

namespace UnityEngine.UI
{
    public interface ILayoutElement
    {
        float preferredWidth { get; }
    }

    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public Material material;
    }

    public class Text : Graphic, ILayoutElement
    {
        public string text = "";
        public int fontSize = 14;
        public Font font = new Font("Arial");

        // About half the font size per character of the longest line.
        public float preferredWidth
        {
            // Unity measures the text with the font's glyphs instead.
            get { return (text ?? "").Split('\n').Max(l => l.Length) * fontSize * 0.5f; }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Outline : MonoBehaviour
    {
    }

    public struct SpriteState
    {
        public Sprite pressedSprite;
    }

    public class Selectable : MonoBehaviour
    {
        public enum Transition
        {
            None,
            ColorTint,
            SpriteSwap,
            Animation
        }

        public Transition transition = Transition.ColorTint;
        public SpriteState spriteState;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        /// <summary>
        /// Ignores which pointer button was used and checks no interactable flag, whereas Unity's
        /// Button reacts only to the left button and only when it is interactable.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (enabled && gameObject.activeInHierarchy)
            {
                m_OnClick.Invoke();
            }
        }
    }

    public class CanvasScaler : MonoBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize,
            ScaleWithScreenSize,
            ConstantPhysicalSize
        }

        public enum ScreenMatchMode
        {
            MatchWidthOrHeight,
            Expand,
            Shrink
        }

        public ScaleMode uiScaleMode;
        public Vector2 referenceResolution = new Vector2(800, 600);
        public ScreenMatchMode screenMatchMode;
    }

    public class GraphicRaycaster : MonoBehaviour
    {
    }
}
