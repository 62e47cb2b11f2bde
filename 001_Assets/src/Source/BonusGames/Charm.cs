using UnityEngine;

public class Charm
{
    public string Name { get; set; }
    public string DisplayName { get; set; }
    public string Image { get; set; }
    public Boost CharmBonus { get; set; }
    public string EffectDescription { get; set; }
    public int UnlockLevel { get; set; }

    public bool Owned { get; set; }
    // use this to describe that it can be used every 2 minutes, or in the case of 7s:
    // the free spins will be handed out every 500 spins
    public int TimeBetweenUses { get; set; }

    public Charm(string name)
    {
        Name = name;
        Image = "chips1";
        EffectDescription = "+ 10% test stuff";
        CharmBonus = new Boost();
        TimeBetweenUses = 100;
        DisplayName = string.Empty;
    }

    public int SecondsUntilReady()
    {
        return Mathf.Max(TimeBetweenUses - (GameObjectExtensions.GetCurrentTime() - (CharmBonus.ActivationTime + CharmBonus.Duration)), 0);
    }

    public bool IsReady()
    {
        return (SecondsUntilReady() <= 0);
    }
}
