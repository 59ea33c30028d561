/*
 * Card element that tells a tap from a long press. OnPointerDown starts a timer advanced in
 * Update; reaching 0.4 s fires longTapCallBack once and clears touched, so the later pointer-up
 * fires no click. Releasing before then, while the pointer is over the card, fires clickCallBack.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Stones {
    public class Card : MonoBehaviour, IPointerDownHandler,IPointerExitHandler,IPointerEnterHandler,IPointerUpHandler
    {
        private const float timeLong = 0.4f;

        public System.Action<Card> clickCallBack;
        public System.Action<Card> longTapCallBack;
        public int index;
        public CardBean bean;

        public CardState state;

        private bool touched;
        private float touchDuration;
        /// <summary>
        /// Starts false, so a click needs OnPointerEnter to have fired before the release.
        /// </summary>
        private bool inView;

        void Start () {
		
	    }
	
	    void Update () {
            if (touched) {
                touchDuration += Time.deltaTime;
                if(touchDuration >= timeLong ) {
                    if(this.longTapCallBack != null) {
                        this.longTapCallBack(this);
                    }
                    // Clearing touched stops the long tap from repeating and blocks the click on
                    // release.
                    touched = false;
                }
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            touched = true;
            touchDuration = 0;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            inView = false;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            inView = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Releasing after the pointer has left the card gives no click, even within 0.4 s.
            if (touched && inView && touchDuration < timeLong) {
                if(this.clickCallBack != null) {
                    this.clickCallBack(this);
                }
            }
            touched = false;
        }
    }
}
