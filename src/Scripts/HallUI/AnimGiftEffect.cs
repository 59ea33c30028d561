/*
 * Holds two sprites set in the Inspector, a start icon and an end icon.
 */
using DG.Tweening;
using UnityEngine;

public class AnimGiftEffect : MonoBehaviour   
{
    [SerializeField] public Sprite startIcon;
    [SerializeField] public Sprite endIcon;
}
