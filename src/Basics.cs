/*
 * Starts two endless yoyo tweens that each move a cube by (-2, 2, 0) relative to its start over
 * one second.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class Basics : MonoBehaviour
{
    public Transform cubeA, cubeB;

    void Start()
    {
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
        cubeA.DOMove(new Vector3(-2, 2, 0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);
        // Same motion as cubeA, written as a generic getter and setter tween.
        DOTween.To(() => { return cubeB.position; } , x => { cubeB.position = x; }, new Vector3(-2, 2, 0), 1)
               .SetRelative().SetLoops(-1, LoopType.Yoyo);
    }
}
