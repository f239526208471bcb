/*
 * Connects the drag-and-drop base handler to a LaserSystem. Pick-up, drop and position updates run
 * the base behaviour first, then invoke the matching LaserSystem delegate, with the position from
 * GetActuallyPosition.
 */
using Scrpts.UI.Drag___Drop_System;
using UnityEngine;

namespace Scrpts.UI
{
    public class LaserRenderer : SystemRendererHandler
    {
        [SerializeField] private LaserSystem system;
        public override void OnPickUp()
        {
            base.OnPickUp();
            system.OnPickUp.Invoke();
        }
        public override void OnDrag()
        {
            base.OnDrag();
        }

        public override void OnDropDown()
        {
            base.OnDropDown();
            system.OnDropDown.Invoke();
        }
        protected override void UpdatePosition()
        {
            base.UpdatePosition();

            system.UpdatePosition.Invoke(GetActuallyPosition());
        }
    }
}
