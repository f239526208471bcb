/*
 * Turns the ObjectUIExtension events on the same GameObject into overridable pickup, drag and drop
 * hooks, caching the item's position after each one. Subclasses convert that cached position to
 * world space with GetActuallyPosition. Awake subscribes and OnDestroy unsubscribes; Awake throws
 * if no ObjectUIExtension is present, because the += then runs on null.
 */
using UnityEngine;

namespace Scrpts.UI.Drag___Drop_System
{
    public abstract class SystemRendererHandler : MonoBehaviour
    {
        private ObjectUIExtension ObjectUIExtension;
        private Vector2 lastCachedPosition;

        public virtual void Awake()
        {
            TryGetComponent(out ObjectUIExtension);
            ObjectUIExtension.OnPickUpObject += OnPickUp;
            ObjectUIExtension.OnDragObject += OnDrag;
            ObjectUIExtension.OnDropDownObject += OnDropDown;
        }

        public virtual void OnDestroy()
        {
            ObjectUIExtension.OnPickUpObject -= OnPickUp;
            ObjectUIExtension.OnDragObject -= OnDrag;
            ObjectUIExtension.OnDropDownObject -= OnDropDown;
        }

        private void Start() => lastCachedPosition = transform.position;

        public virtual void OnPickUp()
        {
            UpdatePosition();
        }
        
        public virtual void OnDrag()
        {
            UpdatePosition();
        }

        public virtual void OnDropDown()
        {
            UpdatePosition();

            // A drop into a parent that has a GridCell selects that cell.
            if (transform.parent.TryGetComponent(out GridCell cell))
            {
                cell.SelectCell();
            }
        }
        
        protected virtual void UpdatePosition()
        {
            lastCachedPosition = transform.position;
        }

        protected Vector2 GetActuallyPosition()
        {
            return Camera.main.ScreenToWorldPoint(lastCachedPosition);
        }
    }
}
