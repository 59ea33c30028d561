/*
 * Bobs the object vertically around its starting y, reversing whenever the accumulated offset
 * passes ±20 units.
 */
using UnityEngine;

public class UpDownAnimation : MonoBehaviour
{
    bool up;
    float addition;
    int speed = 60;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()  //up: 20 -> -20 -> 20
    {
        Vector3 oldPos = transform.localPosition;
        if (up)
        {
            // addition tracks the y offset. up starts false, so the object first sinks toward -20,
            // overshooting each bound by at most one frame's step.
            addition += Time.deltaTime * speed;
            oldPos.y += Time.deltaTime * speed;
        }
        else
        {
            addition -= Time.deltaTime * speed;
            oldPos.y -= Time.deltaTime * speed;
        }
        if (addition > 20)
        {
            up = false;
        }
        if (addition < -20)
        {
            up = true;
        }
        transform.localPosition = oldPos;
    }
}
