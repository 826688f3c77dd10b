using UnityEngine;
using UnityEngine.EventSystems;

namespace Mahjong.MonoBases
{
    /// <summary>
    /// Base of every component: empty Unity hooks to override (each override calls base first).
    /// The pointer handlers take effect only in a subclass that declares the pointer interfaces (BtnEx).
    /// </summary>
    public class MonoBehaviourBase : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void Update()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }
    }
}
