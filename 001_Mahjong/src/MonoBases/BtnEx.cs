/*
 * Forwards Unity pointer events on a UI object to public delegate fields, so other code can react
 * by assigning a handler instead of writing its own component. Each handler logs the event
 * position when LogInfo is set. It then invokes its delegate if one is assigned, and unassigned
 * delegates are skipped.
 */
using UnityEngine;
using UnityEngine.EventSystems;

// ReSharper disable ArrangeTypeMemberModifiers

namespace Mahjong.MonoBases
{
    public class BtnEx : MonoBehaviourBase,
        IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// These are public fields, not events. Plain assignment replaces any earlier handler,
        /// while += chains handlers.
        /// </summary>
        public System.Action<PointerEventData> Clicked;

        public System.Action<PointerEventData> Down;

        public System.Action<PointerEventData> Up;

        public System.Action<PointerEventData> Enter;

        public System.Action<PointerEventData> Exit;

        public System.Action<PointerEventData> Drag;

        public System.Action<PointerEventData> EndDrag;

        /// <summary>
        /// When true, each handled event is logged with its screen position before its delegate
        /// runs.
        /// </summary>
        public bool LogInfo;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (LogInfo)
            {
                Debug.Log("Clicked:" + eventData.position);
            }
            Clicked?.Invoke(eventData);
        }

        /// <summary>
        /// Down, Up, Drag and EndDrag override members of the base class. Click, Enter and Exit
        /// come only from the interfaces.
        /// </summary>
        public override void OnPointerDown(PointerEventData eventData)
        {
            if (LogInfo)
            {
                Debug.Log("Down:" + eventData.position);
            }
            Down?.Invoke(eventData);
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            if (LogInfo)
            {
                Debug.Log("Up:" + eventData.position);
            }
            Up?.Invoke(eventData);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (LogInfo)
            {
                Debug.Log("Enter:" + eventData.position);
            }
            Enter?.Invoke(eventData);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (LogInfo)
            {
                Debug.Log("Exit:" + eventData.position);
            }
            Exit?.Invoke(eventData);
        }

        public override void OnDrag(PointerEventData eventData)
        {
            if (LogInfo)
            {
                Debug.Log("Drag:" + eventData.position);
            }
            Drag?.Invoke(eventData);
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            if (LogInfo)
            {
                Debug.Log("EndDrag:" + eventData.position);
            }
            EndDrag?.Invoke(eventData);
        }
    }
}
