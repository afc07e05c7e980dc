/*
 * Bound view component attached to each built table; it holds an index and logs drag and
 * pointer-up events.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CYDAVIK.Core.V1.TableFromsExamples
{
    public class TableView :  BindedObject
    {
        public int index { get; set; }


        void Awake()
        {
        }

        public void OnPointerDown(PointerEventData data)
        {
        }

        public void OnDrag(PointerEventData data)
        {
            Debug.Log("2 DV OnDrag");
        }

        public void OnPointerUp(PointerEventData data)
        {
            Debug.Log("3 DV OnPointerUp");
        }
    }
}
