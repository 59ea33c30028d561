/*
 * Noble tile that reports a pointer click to clickCallBack only while clickable is true and a
 * callback is set. The tile carries its card data and an index the listener can read.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Stones
{
    public class Noble : MonoBehaviour, IPointerClickHandler
    {
        public System.Action<Noble> clickCallBack;
        public NobleCardBean bean;
        public bool clickable;
        public int index;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (clickable)
            {
                if (clickCallBack != null)
                {
                    clickCallBack(this);
                }
            }
        }
    }
}
