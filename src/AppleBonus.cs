/*
 * Collecting this bonus grants extra time through the referenced Timer.
 */
using UnityEngine;

public class AppleBonus : Bonus
{
    [SerializeField] [Space(15)] private Timer timer;

    protected override void Activate()
    {
        timer.AddBonusTime();
    }
}
