/*
 * Sways the object horizontally around its starting x, reversing whenever the accumulated offset
 * passes ±20 units.
 */
using UnityEngine;

public class LeftRightAnimation : MonoBehaviour
{
    bool left;
    float addition;
    int speed = 60;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()  //left: 20 -> -20 -> 20
    {
        Vector3 oldPos = transform.localPosition;
        if (left)
        {
            // addition mirrors the x offset. left starts false, so the object first moves toward
            // -20. At speed 60, each 40-unit leg takes about 0.67 s.
            addition += Time.deltaTime * speed;
            oldPos.x += Time.deltaTime * speed;
        }
        else
        {
            addition -= Time.deltaTime * speed;
            oldPos.x -= Time.deltaTime * speed;
        }
        if (addition > 20)
        {
            left = false;
        }
        if (addition < -20)
        {
            left = true;
        }
        transform.localPosition = oldPos;
    }
}
