/*
 * Raises RectTransformDimensionsChange with this component as sender and empty event args whenever
 * Unity reports that its RectTransform's dimensions changed.
 */
using System;

using UnityEngine;
using UnityEngine.EventSystems;

namespace CalbeTia
{
    public class ContentSizeNotify : UIBehaviour
    {
        public event EventHandler<EventArgs> RectTransformDimensionsChange;

        protected override void OnRectTransformDimensionsChange()
        {
            if (RectTransformDimensionsChange != null)
            {
                RectTransformDimensionsChange(this, EventArgs.Empty);
            }
        }
    }

}
