/*
 * Concrete drag-and-drop item that adds pickup, drag and drop events on top of the base behaviour,
 * and charges points when an item taken from the shop is placed outside the editor scene. Each
 * event fires after the base step, so listeners see the item already reparented. When a drop is
 * refused or a purchase fails, the dragged shop item is destroyed and no drop event fires.
 */
using System;
using Scrpts.Game_Level;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Scrpts.UI.Drag___Drop_System
{
    /// <summary>
    /// An item's type starts as the place it sits and becomes the type of any panel that accepts
    /// it.
    /// </summary>
    public enum Type { None, Shop, Backpack, GameGrid, EditorSpawner }
    
    
    [RequireComponent(typeof(Image))]
    public class ObjectUIExtension : ObjectUIExtensionBase
    {
        public event Action OnPickUpObject;      
        public event Action OnDragObject;         
        public event Action OnDropDownObject;

        public override void Awake()
        {
            base.Awake();
        }

        public override void OnPointerDown(PointerEventData eventData = null)
        {
            base.OnPointerDown(eventData);
            OnPickUpObject?.Invoke();
        }

        public override void OnDrag(PointerEventData eventData = null)
        {
            base.OnDrag(eventData);
            OnDragObject?.Invoke();
        }

        /// <summary>
        /// The type before the drop is kept because the base call overwrites type with the target
        /// panel's type when that panel accepts the drop.
        /// </summary>
        public override void OnPointerUp(PointerEventData eventData = null)
        {
            Type typeBuffer = type;
            base.OnPointerUp(eventData);

            if (typeBuffer == Type.Shop && !Scenes.IsEditorScene && eventData != null)
            {
                // The item is destroyed if the drop was refused (type still Shop) or the purchase
                // failed; OnBuyItem runs only when the type changed, because && binds tighter than
                // ||.
                if (type is not Type.Shop && !OnBuyItem() || type is Type.Shop)
                {
                    Destroy(gameObject);
                    return;
                }
            }
            
            OnDropDownObject?.Invoke();
        }


        private bool OnBuyItem()
        {
            Transform parent = lastParent;
            // lastParent is the shop cell the item was lifted from: its sibling index is x and its
            // parent's sibling index is y.
            Vector2Int posXY = new Vector2Int(parent.GetSiblingIndex(), parent.parent.GetSiblingIndex());
            
            bool isOnGrid = false;
            bool isOnInventory = false;
            bool isOnShop = true;
            var balance = GameLevel.GetPointsBalance != null ? GameLevel.GetPointsBalance(0) : 0;
            var price = GameLevel.GetObjectPointsPrice != null ? GameLevel.GetObjectPointsPrice(posXY, isOnGrid, isOnInventory, isOnShop) : 0;

            if (Scenes.IsEditorScene) price = 0;

            // Price 5 with balance 3 refuses the sale; price 3 with balance 3 buys and leaves 0.
            if (price > balance)
            {
                Debug.LogException(new Exception($"not enought money [price: {price},  balance: {balance}]"));
                return false;
            }
           
            GameLevel.ChangePointsBalance?.Invoke(-price, 0);

            int newBalance = GameLevel.GetPointsBalance != null ? GameLevel.GetPointsBalance(0) : 0;
            Debug.LogException(new Exception($"Buy Item :) [price: {price}, balance: {balance}, new balance: {newBalance}]" ));
            return true;
        }
        
    }
}
