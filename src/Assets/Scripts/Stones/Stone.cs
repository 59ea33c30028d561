/*
 * Clickable stone that reports itself to clickCallBack when set. index locates it in the colors
 * list and index_choose locates it in the selection area, while choosed marks whether it is
 * selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;
namespace Stones
{
    public class Stone : MonoBehaviour, IPointerClickHandler
    {
        public System.Action<Stone> clickCallBack;
        public int index;       //代表colors引用中，自己的下标
        public bool choosed = false;
        public int index_choose;     //代表在选中区中的下标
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
            if (clickCallBack != null)
            {
                clickCallBack(this);
            }
        }
    }
}
