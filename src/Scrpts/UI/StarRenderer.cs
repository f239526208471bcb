/*
 * Forwards pickup and drop to the linked StarSystem and, after every cached position update,
 * passes the world position so the star follows the dragged item. The position is pushed before
 * the pickup or drop handlers run.
 */
using Scrpts.UI.Drag___Drop_System;

namespace Scrpts.UI
{
    public class StarRenderer : SystemRendererHandler
    {
        public StarSystem system;

        public override void OnPickUp()
        {
            base.OnPickUp();
            system.OnPickUp();
        }

        public override void OnDrag()
        {
            base.OnDrag();
        }

        public override void OnDropDown()
        {
            base.OnDropDown();
            system.OnDropDown();
        }

        protected override void UpdatePosition()
        {
            base.UpdatePosition();
            system.UpdatePosition(GetActuallyPosition());
        }
    }
}
