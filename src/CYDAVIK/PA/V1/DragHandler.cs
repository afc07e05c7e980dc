/*
 * Makes an answer item draggable. On start it climbs from itself toward the root to find its
 * AnswerView. When a drag begins, it moves under the question card controller's transform and
 * stops blocking raycasts so drop targets beneath can receive the pointer. It also clears the
 * owning card's selected answer. When the drag ends, it goes back to its original parent unless a
 * DropHandler has already reparented it, then snaps to the parent's origin.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.WebServices;
using CYDAVIK.Core.V1.UI;

namespace CYDAVIK.PA.V1
{
    public class DragHandler : DraggableItem
    {
        private Transform itemGranParent;

        public AnswerView itemAnswer;

        public void Start()
        {
            GetParentAnswerView();
        }

        private void GetParentAnswerView()
        {
            //GET Answer

            Transform currentTransform = transform;
            int deep = 10;

            // Checks this object first, then up to nine ancestors; the loop ends as soon as an
            // AnswerView is found.
            for (int currentDeep = 0; itemAnswer == null && currentDeep < deep; currentDeep++)
            {
                itemAnswer = currentTransform.gameObject.GetComponent<AnswerView>();

                if (itemAnswer == null)
                {
                    currentTransform = GetParentTranform(currentTransform);
                }
            }
        }   

        private Transform GetParentTranform(Transform t)
        {
            return t.parent;
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            // The static reference is how DropHandler learns which item is being dropped.
            DraggableItem.itemBeingDragged = gameObject;
            itemParent = transform.parent;

            // Reparenting to the card controller takes the item out of its answer slot for the
            // length of the drag.
            itemGranParent = QuestionCardViewBuilder.instance.questionCardController.transform;
            
            transform.SetParent(itemGranParent, false);

            // Without this, the dragged item would sit under the pointer and swallow the drop
            // event meant for the target.
            transform.GetComponent<CanvasGroup>().blocksRaycasts = false;

            Camera cam = UILayer.Find().transform.GetComponent<Canvas>().worldCamera;

            Vector3 pointer = eventData.position;
            // Converts the pointer to world space one unit in front of the UI camera, so the
            // offset below is measured in world units.
            pointer = cam.ScreenToWorldPoint(new Vector3(pointer.x, pointer.y, 1f));

            startDragPosition = transform.position - pointer;

            // The item's parent's grandparent is checked for a QuestionCardView; lifting an answer
            // out clears that card's selection.
            if (itemParent.parent.parent.GetComponent<QuestionCardView>() != null)
            {
                itemParent.parent.parent.GetComponent<QuestionCardView>().selectedAnswer = null;
            }
            else
            { 
            }

        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            // Any parent other than the original one or the drag-time one means a drop already
            // moved the item, so it stays put; otherwise it returns home.
            if (transform.parent != itemParent && transform.parent != itemGranParent)
            {
            }
            else
            {
                transform.SetParent(itemParent, true);
            }
            
            transform.localScale = Vector3.one;
            // Whichever parent the item ends under, it is reset to unit scale at that parent's
            // origin.
            transform.localPosition = new Vector3(0, 0, 0);
            transform.GetComponent<CanvasGroup>().blocksRaycasts = true;
            DraggableItem.itemBeingDragged = null;
        }
    }
}
