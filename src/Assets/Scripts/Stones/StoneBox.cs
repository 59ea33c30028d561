using UnityEngine;
using UnityEngine.EventSystems;
namespace Stones
{
    public class StoneBox : MonoBehaviour, IPointerClickHandler
    {
        public System.Action<int> clickCallBack;
        /// <summary>
        /// Indices follow StonesBean field order, with gold last.
        /// </summary>
        public int index;   //0 white,1 blue,2 green,3 red,4 brown,5 gold
                            // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
        /// <summary>
        /// Passes only the colour index, not the component. Handlers get no reference to the box.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (clickCallBack != null)
            {
                clickCallBack(index);
            }
        }
    }
}
