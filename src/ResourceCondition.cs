/*
 * Wraps a Resource object and passes evaluate straight to it. The static factories build one
 * condition per resource kind from an int threshold, and each passes the threshold negated to the
 * resource constructor; e.g. createGoldCondition(3) wraps new GoldResource(-3). How that signed
 * amount is compared is left to the Resource's own evaluate.
 */
using UnityEngine;

//TARGETS Character
    //PlayerAmount -> played characters?
//RANGE Character
    //DiplomacyEvidence-=N, DiplomacyLead-=N, MagicEvidence-=N, MagicLead-=N, CombatEvidence-=N, CombatLead-=N, Gold-=N, BattleEngaged-=N, BattleWon-=N, VictoryPoints-=({20,16,11} , {25,20,13},{28,23,17}) || {LEADIN:26,EVIDENCE:20}
    // EVIDENCE,LEADIN || Diplomacy, Magic, Combat

[SerializeAll]
class ResourceCondition : CurrentCharacterCondition
{
    Resource condition;

    public ResourceCondition()
    {
    }

    public ResourceCondition(Resource condition)
    {
        this.condition = condition;
    }

    /// <summary>
    /// Gives callers the Resource set at construction.
    /// </summary>
    public Resource Resource
    {
        get
        {
            return condition;
        }
    }



    public override bool evaluate()
    {
        return condition.evaluate();
    }

    /// <summary>
    /// In an unchecked context, negating int.MinValue gives int.MinValue again instead of a
    /// positive value; every factory below shares this.
    /// </summary>
    public static ResourceCondition createDiplomacyEvidenceResourceCondition(int condition)
    {
        return new ResourceCondition(new DiplomacyEvidenceResource(-condition));
    }

    public static ResourceCondition createDiplomacyLeadResourceCondition(int condition)
    {
        return new ResourceCondition(new DiplomacyLeadResource(-condition));
    }

    public static ResourceCondition createMagicEvidenceResourceCondition(int condition)
    {
        return new ResourceCondition(new MagicEvidenceResource(-condition));
    }

    public static ResourceCondition createMagicLeadResourceCondition(int condition)
    {
        return new ResourceCondition(new MagicLeadResource(-condition));
    }

    public static ResourceCondition createCombatEvidenceResourceCondition(int condition)
    {
        return new ResourceCondition(new CombatEvidenceResource(-condition));
    }

    public static ResourceCondition createCombatLeadResourceCondition(int condition)
    {
        return new ResourceCondition(new CombatLeadResource(-condition));
    }

    public static ResourceCondition createGoldCondition(int condition)
    {
        return new ResourceCondition(new GoldResource(-condition));
    }

    public static ResourceCondition createBattleEngadedCondition(int condition)
    {
        return new ResourceCondition(new BattleEngadedResource(-condition));
    }

    public static ResourceCondition createBattleWonCondition(int condition)
    {
        return new ResourceCondition(new BattleWonResource(-condition));
    }

    /// <summary>
    /// Takes a single threshold, so any table of values by player count has to be resolved by the
    /// caller before this call.
    /// </summary>
    public static ResourceCondition createVictoryPointsCondition(int condition)
    {
        return new ResourceCondition(new VictoryPointsResource(-condition));
    }
}
