/*
 * Moves cubeA and cubeB endlessly back and forth by the same relative offset over one second each
 * way, once through DOMove and once through a generic getter/setter tween.
 */
using UnityEngine;

using DG.Tweening;

public class Basics : MonoBehaviour
{
    public Transform cubeA;
    public Transform cubeB;
    
    
    void Start()
    {
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
        
        cubeA.DOMove(new Vector3(-2, 2, 0), 1).SetLoops(-1, LoopType.Yoyo).SetRelative();
        DOTween.To(() => cubeB.position, x => cubeB.position = x, new Vector3(-2, 2, 0), 1).SetLoops(-1, LoopType.Yoyo).SetRelative();

    }
}
