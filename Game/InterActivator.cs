/*
 * Switches a target GameObject when players enter this interaction volume. Start puts the target
 * in the opposite of resultantState, and BeDone sets it to resultantState once the entry condition
 * is met: either any player entering, or, with requiresTwoCreavures, the count of players inside
 * reaching exactly two. operatesRecursively chooses between changing the whole hierarchy and
 * changing only the target object.
 */
using UnityEngine;

public class InterActivator : InterObject
{    
    [SerializeField]
    private GameObject target = null;
    [SerializeField]
    private bool requiresTwoCreavures = false;
    private int interactingCount = 0;
    [SerializeField]
    private bool resultantState = true;
    [SerializeField]
    private bool operatesRecursively = true;

    void Start()
    {
        if (resultantState)
        {
            if (operatesRecursively)
            {
                target.SetActiveRecursively(false);
            }
            else
            {
                target.active = false;
            }
        }
        else
        {
            if (operatesRecursively)
            {
                target.SetActiveRecursively(true);
            }
            else
            {
                target.active = true;
            }
        }
    }

    protected override void Enter(InterObject inter)
    {
        if (inter is InterPlayer)
        {
            if (!requiresTwoCreavures)
            {
                BeDone();
            }
            else
            {
                interactingCount++;
                // Only reaching exactly 2 fires. A third player entering (count 3) does nothing,
                // and a player leaving and re-entering fires again when the count returns to 2.
                if (interactingCount == 2)
                {
                    BeDone();
                }
            }
        }
    }

    protected override void Exit(InterObject inter)
    {
        if (inter is InterPlayer)
        {
            interactingCount--;
        }
    }

    private void BeDone()
    {
        if (operatesRecursively)
        {
            target.SetActiveRecursively(resultantState);
        }
        else
        {
            target.active = resultantState;
        }
    }
}
