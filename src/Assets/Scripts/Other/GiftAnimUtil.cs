/*
 * Runs flying gift animations on the UI canvas through a lazily created singleton. Each play call
 * clones the prefab for a gift id from 1 to 8, shows its start icon, moves it, then swaps to the
 * end icon, grows it to 1.5 scale and destroys it. dicSend and dicReceive map every live gift
 * object to its current tween, so the Stop methods can kill tweens and destroy objects partway
 * through. Each gift removes its own entry when its final scale tween completes.
 */
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

public class GiftAnimUtil
{

    private const int gift_maxnum = 8;
    private static GiftAnimUtil instance = null;
    private Dictionary<GameObject, Tweener> dicReceive = new Dictionary<GameObject, Tweener>();
    private Dictionary<GameObject, Tweener> dicSend = new Dictionary<GameObject, Tweener>();

    public static GiftAnimUtil Instance()
    {
        if (instance == null)
        {
            instance = new GiftAnimUtil();
        }

        return instance;
    }
    
    public void PlaySendGiftAnim(Vector3 startPosition, Vector3 endposition, int giftid)
    {

        if(giftid < 1 || giftid > gift_maxnum)
        {
            return;
        }
        
        Tweener tweener = null;
        // The prefab is loaded by name from Resources using the gift id, e.g. id 3 loads
        // ImageGift3.
        GameObject imagegift = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Gift/ImageGift" + giftid));
        Image targetimage = imagegift.GetComponent<Image>();
        targetimage.sprite = imagegift.GetComponent<AnimGiftEffect>().startIcon;
        imagegift.transform.SetParent(GameObject.Find("Canvas").transform);
        Transform canvas = GameObject.Find("Canvas").transform;
        // Multiplies the clone's local scale by the canvas's local scale, axis by axis.
        imagegift.transform.localScale = new Vector3(imagegift.transform.localScale.x * canvas.localScale.x,
            imagegift.transform.localScale.y  * canvas.localScale.y, imagegift.transform.localScale.z * canvas.localScale.z);
        imagegift.transform.position = startPosition;


        tweener = imagegift.transform.DOMove(endposition, 2f).OnComplete(() =>
        {
            Image targetimage2 = imagegift.GetComponent<Image>();
            targetimage2.sprite = imagegift.GetComponent<AnimGiftEffect>().endIcon;
            // Replaces the move tween in the map with the scale tween so stopping still kills
            // whatever is running.
            dicSend[imagegift] = targetimage2.transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 1f).OnComplete(() =>
            {
                GameObject.Destroy(imagegift);
                if (dicSend.Count > 0)
                {
                    dicSend.Remove(imagegift);
                }
            });
            
        });
        // The entry is added right after the tween is created; the first OnComplete can only fire
        // on a later update, so it always finds the key. Every clone is a new key, so Add never
        // meets a duplicate.
        dicSend.Add(imagegift,tweener);

    }
    
    
    public void PlayReceiveGiftAnim(Vector3 startPosition, Vector3 endposition, int giftid)
    {
        if (giftid < 1 || giftid > gift_maxnum)
        {
            return;
        }
        Tweener tweener = null;
        GameObject imagegift = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Gift/ImageGift" + giftid));
        Image targetimage = imagegift.GetComponent<Image>();
        targetimage.sprite = imagegift.GetComponent<AnimGiftEffect>().startIcon;
        imagegift.transform.SetParent(GameObject.Find("Canvas").transform);
        Transform canvas = GameObject.Find("Canvas").transform;
        imagegift.transform.localScale = new Vector3(imagegift.transform.localScale.x * canvas.localScale.x,
            imagegift.transform.localScale.y * canvas.localScale.y, imagegift.transform.localScale.z * canvas.localScale.z);
        imagegift.transform.position = startPosition;
        
        Vector3 [] path = new Vector3[3];
        path[0] = startPosition;
        path[2] = endposition;
        // When start and end are the same point, the gift skips the path and only switches icon
        // and scales up with an InQuad ease.
        if (endposition == startPosition)
        {
            Image targetimage2 = imagegift.GetComponent<Image>();
            targetimage2.sprite = imagegift.GetComponent<AnimGiftEffect>().endIcon;
            tweener = targetimage2.transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 1f).
                SetEase(Ease.InQuad).OnComplete(() =>
            {
                GameObject.Destroy(imagegift);
                if (dicReceive.Count > 0)
                {
                    dicReceive.Remove(imagegift);
                }

            });
            dicReceive.Add(imagegift, tweener);
            return;
        }
        // The middle path point bends a straight horizontal or vertical flight. A start of (0,0,0)
        // and an end of (200,0,0) give a midpoint of (100,100,0); a vertical flight is pushed 100
        // along x instead. Any diagonal uses the plain midpoint.
        if (endposition.y - startPosition.y == 0)
        {
            path[1] = new Vector3(startPosition.x + (endposition.x - startPosition.x) / 2, startPosition.y + 100L, startPosition.z);
        }
        else if (endposition.x - startPosition.x == 0)
        {
            
            path[1] = new Vector3(startPosition.x + 100L, startPosition.y + (endposition.y - startPosition.y) / 2, startPosition.z);
        }
        else
        {
            path[1] = new Vector3(startPosition.x + (endposition.x - startPosition.x) / 2, startPosition.y + (endposition.y - startPosition.y) / 2, startPosition.z);
        }
        // CatmullRom path through the three points over 2 seconds at resolution 10; one loop plays
        // it once.
        tweener = imagegift.transform.DOPath(path, 2.0f, PathType.CatmullRom, PathMode.Full3D,10).SetLoops(1,LoopType.Yoyo).
            SetEase(Ease.InQuad).OnComplete(() =>
        {
            Image targetimage2 = imagegift.GetComponent<Image>();
            targetimage2.sprite = imagegift.GetComponent<AnimGiftEffect>().endIcon;
            dicReceive[imagegift] = targetimage2.transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 1f).OnComplete(() =>
            {
                GameObject.Destroy(imagegift);
                if (dicReceive.Count > 0)
                {
                    dicReceive.Remove(imagegift);
                }
            });
        });
        dicReceive.Add(imagegift, tweener);
    }
    
    
    
    public void StopReceiveGiftAnim()
    {
        if (dicReceive == null || dicReceive.Count <= 0)
        {
            return;
        }

        // Kill without completing does not run the OnComplete callbacks, so entries are not
        // removed while the keys are being enumerated. The map is cleared afterwards.
        foreach (GameObject gameObject in dicReceive.Keys)
        {
            dicReceive[gameObject].Kill();
            GameObject.Destroy(gameObject);
        }
        dicReceive.Clear();
    }
    
    
    public void StopSendGiftAnim()
    {
        if (dicSend == null || dicSend.Count <= 0)
        {
            return;
        }
        
        foreach (GameObject gameObject in dicSend.Keys)
        {
            dicSend[gameObject].Kill();
            GameObject.Destroy(gameObject);
        }
        dicSend.Clear();
    }
    
    
    /// <summary>
    /// Stops both directions at once and clears both maps even when one was already empty.
    /// </summary>
    public void StopAllAnim()
    {
        if (dicSend != null && dicSend.Count > 0)
        {
            foreach (GameObject gameObject in dicSend.Keys)
            {
                dicSend[gameObject].Kill();
                GameObject.Destroy(gameObject);
            }
        }

        if (dicReceive != null && dicReceive.Count > 0)
        {
            foreach (GameObject gameObject in dicReceive.Keys)
            {
                dicReceive[gameObject].Kill();
                GameObject.Destroy(gameObject);
            }
        }
        
        dicSend.Clear();
        dicReceive.Clear();
    }
}
