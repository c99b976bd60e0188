/*
 * Passes trigger contacts to the base enemy handler, but when cuathap is set only while the
 * player's _isDown flag is true.
 */
using UnityEngine;

public class MatTronDuoi : IEnemyBasic
{
    public bool cuathap;
    public override void OnTriggerEnter2D(Collider2D other)
    {
        if (!cuathap)
        {
            
            base.OnTriggerEnter2D(other);
        }
        else
        {
            if (IPlayerController.Instance._isDown)
            {
               
                base.OnTriggerEnter2D(other);
            }
        }
        

    }
}
