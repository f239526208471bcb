/*
 * Connects the drag-and-drop base handler to a MirrorSystem through its delegates. On pick-up the
 * mirror's handler runs before the base one; on drop and position updates the base runs first, and
 * the position comes from GetActuallyPosition.
 */
using Scrpts.UI.Drag___Drop_System;
using TMPro;
using UnityEngine;

namespace Scrpts.UI
{
    public class MirrorRenderer : SystemRendererHandler
    {
        [SerializeField] private MirrorSystem system;

        public override void OnPickUp()
        {
            system.OnPickUp.Invoke();

            base.OnPickUp();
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
