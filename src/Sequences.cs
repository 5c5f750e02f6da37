/*
 * Builds a demo sequence on target. It rises to y 2 while rotating, then flattens its y scale. A
 * relative 4-unit x move spans the full 2 s, and the whole sequence plays four yoyo loops.
 */
using UnityEngine;

using DG.Tweening;

public class Sequences : MonoBehaviour
{

    public Transform target;
    // Start is called before the first frame update
    void Start()
    {
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(target.DOMoveY(2, 1));
        mySequence.Join(target.DORotate(new Vector3(0, 135, 0), 1));
        mySequence.Append(target.DOScaleY(0.2f, 1));
        
        mySequence.Insert(0, target.DOMoveX(4, mySequence.Duration()).SetRelative());
        mySequence.SetLoops(4, LoopType.Yoyo);
    }
}
