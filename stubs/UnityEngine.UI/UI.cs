// Stand-in for Unity's UI package: images, buttons, toggles and the two layout groups that
// place a grid's rows and cells one cell pitch apart.
using System;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Behaviour
    {
        [SerializeField] bool on;

        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public abstract class LayoutGroup : Behaviour
    {
        /// <summary>Distance between the origins of two neighbouring children.</summary>
        public float spacing = 36f;

        protected abstract Vector3 Step { get; }

        /// <summary>Places the active children of every active group; the host calls it once a frame.</summary>
        internal static void ApplyAll()
        {
            foreach (var group in Object.FindObjectsOfType<LayoutGroup>().Where(g => g.enabled))
            {
                var children = group.transform.children.Where(c => c.gameObject.activeSelf).ToList();
                for (int i = 0; i < children.Count; i++)
                    children[i].localPosition = group.Step * (i * group.spacing);
            }
        }
    }

    public class HorizontalLayoutGroup : LayoutGroup
    {
        protected override Vector3 Step => new Vector3(1, 0);
    }

    public class VerticalLayoutGroup : LayoutGroup
    {
        protected override Vector3 Step => new Vector3(0, -1);
    }
}
