/*
 * In Awake, hides the AI game button when the user's game id is Manila or Art, and shows it
 * otherwise.
 */
using UnityEngine;

public class RightSideDlg : MonoBehaviour
{

    public GameObject ButtonAIGame;


    void Awake()
    {
        bool isShow = true;
        int personGameID = NetManager.Instance().userData.gameid;

        if(personGameID == (int)GameType.Manila || personGameID == (int)GameType.Art)
        {
            isShow = false;
        }
        ButtonAIGame.SetActive(isShow);
    }
}
