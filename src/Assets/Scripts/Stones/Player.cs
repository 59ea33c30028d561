/*
 * Seat component: a click is forwarded to clickCallBack when set, bean holds the data GameResult
 * ranks and displays, and each component gets its own fresh UserActionBean.
 */
using UnityEngine;
using UnityEngine.EventSystems;
namespace Stones
{
    public class Player : MonoBehaviour, IPointerClickHandler
    {
        public System.Action<Player> clickCallBack;
        public int index;
        public PlayerBean bean; //玩家数据
        public UserActionBean actionBean = new UserActionBean();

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
