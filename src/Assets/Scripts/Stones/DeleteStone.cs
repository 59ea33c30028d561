/*
 * Forwards a pointer click on this object to clickCallBack, passing itself, so the listener can
 * act on the linked stone GameObject; nothing happens while no callback is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
namespace Stones
{
    public class DeleteStone : MonoBehaviour, IPointerClickHandler
    {
        public System.Action<DeleteStone> clickCallBack;
        public GameObject stone;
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
