// Stand-in for Unity's UI package (UnityEngine.UI): graphics and selectables keep their state; Toggle and Button raise their events.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        [field: SerializeField] public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        [field: SerializeField] public Sprite sprite { get; set; }
        Sprite m_OverrideSprite;

        // Shows the override while one is set, else the sprite.
        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; }
            set { m_OverrideSprite = value; }
        }
    }

    public class Text : Graphic
    {
        [field: SerializeField] public string text { get; set; } = "";
        [field: SerializeField] public Font font { get; set; }
        [field: SerializeField] public int fontSize { get; set; } = 14;
        [field: SerializeField] public bool resizeTextForBestFit { get; set; }
        [field: SerializeField] public int resizeTextMaxSize { get; set; } = 40;
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        [field: SerializeField] public bool interactable { get; set; } = true;
        [field: SerializeField] public Graphic targetGraphic { get; set; }
        [field: SerializeField] public SpriteState spriteState { get; set; }

        public Image image
        {
            get { return targetGraphic as Image; }
            set { targetGraphic = value; }
        }
    }

    public class Button : Selectable
    {
        [System.Serializable] public class ButtonClickedEvent : UnityEvent { }

        [field: SerializeField] public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [System.Serializable] public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;

        public ToggleGroup group { get { return m_Group; } set { m_Group = value; } }

        // A change raises onValueChanged; switching on turns the other toggles of the group off.
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                // Turning a grouped toggle off always succeeds here; in Unity, the last toggle
                // that is on stays on unless its group allows switching off.
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (value && group)
                    foreach (var t in Host.Live<Toggle>())
                        if (t != this && t.group == group) t.isOn = false;
                onValueChanged.Invoke(value);
            }
        }
    }

    /// <summary>
    /// This stub group has no members of its own, so nothing like allowSwitchOff can be set;
    /// toggles join only through Toggle.group.
    /// </summary>
    public class ToggleGroup : MonoBehaviour
    {
    }
}
