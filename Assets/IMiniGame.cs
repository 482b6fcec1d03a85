/*
 * Base for mini-games that turn a player's remaining hours into wood and gold. Subclasses
 * implement PlayMinigame and Draw, count the hours spent on each resource, and call clickOK or
 * clickCancel to raise the matching event.
 */
using UnityEngine;
using System;


public abstract class IMiniGame
{
    public IMiniGame(uint WoodPerTimeUnit, uint GoldPerTimeUnit)
    {
        woodCollectedPerHour = WoodPerTimeUnit;
        goldCollectedPerHour = GoldPerTimeUnit;

        hoursSpendGold = 0;
        hoursSpendWood = 0;
        hoursLeft = 0;
    }


    public event Action<uint, uint, uint> OkClicked;
    public event Action CancelClicked;

    protected void clickCancel()
    {
        CancelClicked.Invoke();
    }

    protected void clickOK()
    {
        // Handlers receive gold hours, wood hours and hours left, in that order; a handler must be
        // subscribed, since Invoke on a null event throws.
        OkClicked.Invoke(hoursSpendGold, hoursSpendWood, hoursLeft);
    }
    
    public abstract void PlayMinigame(uint hoursleft);
    public abstract void Draw();
    
    protected uint woodCollectedPerHour;
    protected uint goldCollectedPerHour;
    protected uint hoursSpendWood;
    protected uint hoursSpendGold;
    protected uint hoursLeft;

   
}
