/*
 * Shows one of several animated box variants chosen by index and hides the rest, then exposes the
 * active variant's animator so its animation can be switched on or off.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoxModel : MonoBehaviour
{
    public Animator NowAnimator
    {
        get { return boxModelAnimatorList[boxType]; }
    }

    [SerializeField]
    List<Animator> boxModelAnimatorList;

    int boxType = 1;

    public void Initialize( int boxType, bool isAnimation = false )
    {
        // An out-of-range index falls back to variant 0; for example, index 5 with three animators
        // shows the first one.
        if( boxType < 0 || boxModelAnimatorList.Count <= boxType )
        {
            boxType = 0;
        }

        this.boxType = boxType;
            
        for( var index = 0 ; index < boxModelAnimatorList.Count ; index++ )
        {
            if( index == boxType )
            {
                boxModelAnimatorList[ index ].gameObject.SetActive(true);
            }
            else
            {
                boxModelAnimatorList[ index ].gameObject.SetActive(false);
            }            
        }

        NowAnimator.enabled = isAnimation;
    }

    public void AnimReset()
    {
        NowAnimator.enabled = false;
    }
}
