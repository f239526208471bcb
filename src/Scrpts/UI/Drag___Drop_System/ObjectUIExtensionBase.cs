/*
 * Base drag-and-drop behaviour for UI items. Pointer down lifts the item onto the canvas, leaving
 * a copy behind when it comes from the shop or an editor spawner. Drag moves it to the mouse and
 * picks the nearest panel. Pointer up puts it into that panel if the panel accepts it, otherwise
 * back where it came from. State passes between the calls: lastParent is set on pointer down,
 * TargetPanel and ActuallyRowType on drag, and pointer up reads them, so the three must run in
 * that order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Type = Scrpts.UI.Drag___Drop_System.Type;

namespace Scrpts.UI.Drag___Drop_System
{
    public abstract class ObjectUIExtensionBase : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        public Type type;
        /// <summary>
        /// Type of the panel chosen during the last drag, or None when no panel was found or the
        /// panel refuses this item; other components read it to learn where the item sits.
        /// </summary>
        public Type ActuallyRowType;
        public bool EditableObject;
        /// <summary>
        /// Set on the dragged item after its copy is made, so the copy keeps the value from before
        /// the drag.
        /// </summary>
        public bool IsClone;
        
        [SerializeField] private Transform TargetPanel;
        [SerializeField] private Transform canvas;

        private PanelUIExtension[] panelsUI;
        
        protected Transform lastParent;
        
        private RectTransform _rectTransform;
        private Image _image;

        public virtual void Awake()
        {
            _rectTransform = transform.GetComponent<RectTransform>();
            _image = transform.GetComponent<Image>();
            // Panels are collected once here, so panels created later are never drop targets.
            panelsUI = FindObjectsOfType<PanelUIExtension>();
            canvas = GameObject.FindGameObjectWithTag("Canvas").transform;
        }

        public virtual void Start()
        {
            ActuallyRowType = Type.None;
        }

        public virtual void OnPointerDown(PointerEventData eventData = default)
        {
            // && binds tighter than ||: this matches shop items outside the editor, or spawner
            // items inside it.
            if (type is Type.Shop && !Scenes.IsEditorScene || type is Type.EditorSpawner && Scenes.IsEditorScene)
            {
                if (eventData != null)
                {
                    Instantiate(gameObject, transform.position, transform.rotation, transform.parent);
                    IsClone = true;
                }
            }
            
            _image.raycastTarget = false;

            // lastParent is stored before reparenting so a refused drop can go back there.
            lastParent = transform.parent;
            transform.SetParent(canvas);
        }

        public virtual void OnDrag(PointerEventData eventData = default)
        {
            Vector2 actuallyPosition = Input.mousePosition;
            
            if (eventData != null)
            {
                if(EditableObject == false && Scenes.IsEditorScene || EditableObject == true)
                {
                    // Shop items follow the mouse only when IsClone is set or in the editor,
                    // spawner items only when IsClone is set, and every other type always.
                    if (type is Type.Shop && (IsClone || Scenes.IsEditorScene) || type is Type.EditorSpawner && IsClone ||
                        type is not (Type.Shop or Type.EditorSpawner))
                    {
                        transform.position = actuallyPosition;
                    }
                }
            }

            Vector3 position = _rectTransform.transform.position;
            // The item's distance from the world origin is the search radius: at (300, 400) it is
            // 500, so only panels nearer than 500 to the item are candidates.
            float distance = Mathf.Sqrt(Mathf.Pow(position.x, 2) + Mathf.Pow(position.y, 2));
            
            //find nearest panel
            List<PanelUIExtension> nearestPanelUIExtensions = new List<PanelUIExtension>();
            foreach (PanelUIExtension panelUIExtension in panelsUI)
            {
                if (Vector2.Distance(position, panelUIExtension.transform.position) < distance)
                {
                    nearestPanelUIExtensions.Add(panelUIExtension);
                }
            }
            
            if (nearestPanelUIExtensions.Count > 0) 
            {
                // The first candidate is kept even if occupied; a later one replaces it only when
                // it is closer and has no children.
                PanelUIExtension nearestPanelUIExtension = nearestPanelUIExtensions[0];

                foreach (PanelUIExtension panelUIExtension in nearestPanelUIExtensions)
                {
                    if (Vector2.Distance(position, panelUIExtension.transform.position) < Vector2.Distance(position, nearestPanelUIExtension.transform.position) && panelUIExtension.transform.childCount == 0)
                    { 
                        nearestPanelUIExtension = panelUIExtension;
                    }
                }
                
                TargetPanel = nearestPanelUIExtension.transform;
                // TargetPanel is set even when the panel refuses, so OnPointerUp checks again.
                ActuallyRowType = nearestPanelUIExtension.CanDropObject(type) ? nearestPanelUIExtension.GetType() : Type.None;
            }
            else
            {
                TargetPanel = null; //no panels around - this object on floor
                ActuallyRowType = Type.None;
            }
        }

        public virtual void OnPointerUp(PointerEventData eventData = default)
        {
            Transform parent = TargetPanel == null ? lastParent : TargetPanel;

            if (TargetPanel != null)
            {
                PanelUIExtension panelUIExtension = TargetPanel.GetComponent<PanelUIExtension>();
                
                if (!panelUIExtension.CanDropObject(type))
                {
                    parent = lastParent;
                }
                else
                {
                    // Only an accepted drop gives the object the target panel's type.
                    type = panelUIExtension.GetType();
                }
            }
            
            transform.SetParent(parent);
            transform.position = parent.position;

            _image.raycastTarget = true;
        }
    }
}
