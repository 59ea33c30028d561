using UnityEngine;

public class RightSideDlg : MonoBehaviour
{

    public GameObject ButtonAIGame;


    void Awake()
    {
        bool isShow = true;
        int personGameID = NetManager.Instance().userData.gameid;

        if(personGameID == 2 || personGameID == 9)
        {
            isShow = false;
        }
        ButtonAIGame.SetActive(isShow);
    }
}
