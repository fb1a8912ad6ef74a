/*
 * Holds magic, diplomacy and combat lead counts, each split by its evidence ratio into whole
 * evidence and leftover lead. On a character model the setters clamp at zero and compare the split
 * values before and after, raising lead and evidence events with true when a value rose.
 * Non-character models take any value, negatives included, and raise nothing. Reset sets the
 * character flag before zeroing, so the order of those calls decides whether events fire.
 */
using UnityEngine;

[System.Serializable, SerializeAll]
public class LeadModel {

    private int _magicLead;
    private int _diplomacyLead;
    private int _combatLead;

    /// <summary>
    /// Leads per evidence. Zero means no conversion: all lead stays lead and evidence is zero.
    /// </summary>
    public int magicEvidenceRatio;
    public int diplomacyEvidenceRatio;
    public int combatEvidenceRatio;

    /// <summary>
    /// Each event's argument is true when the split value rose and false when it fell.
    /// </summary>
    public event System.Action<bool> onCombatLeadChanged;
    public event System.Action<bool> onMagicLeadChanged;
    public event System.Action<bool> onDiplomacyLeadChanged;
    public event System.Action<bool> onCombatEvidenceChanged;
    public event System.Action<bool> onMagicEvidenceChanged;
    public event System.Action<bool> onDiplomacyEvidenceChanged;

    public LeadModel()
    {
    }

    public LeadModel(LeadModel model)
    {
        // A null source leaves every value at zero.
        if (model == null) return;

        // Assigned through the setters. isCharacter is not copied and is false on the new
        // instance, so nothing is clamped and no events fire.
        magicLead = model.magicLead;
        diplomacyLead = model.diplomacyLead;
        combatLead = model.combatLead;
        magicEvidenceRatio = model.magicEvidenceRatio;
        diplomacyEvidenceRatio = model.diplomacyEvidenceRatio;
        combatEvidenceRatio = model.combatEvidenceRatio;
    }
    

    public int magicLead
    {
        get
        {
            return _magicLead;
        }
        set
        {
			// Example with ratio 3, changing lead from 5 to 7: lead goes 2 to 1 and evidence 1 to
			// 2, so onMagicLeadChanged(false) and onMagicEvidenceChanged(true) fire.
			int now = isCharacter ? Mathf.Max(0, value) : value;
            if (_magicLead != now && isCharacter)
            {
                int oldLeadValue = recalculatedMagicLead;
                int oldEvidenceValue = recalculatedMagicEvidence;
                _magicLead = now;
                int newLeadValue = recalculatedMagicLead;
                int newEvidenceValue = recalculatedMagicEvidence;

                if(oldLeadValue != newLeadValue && onMagicLeadChanged != null) onMagicLeadChanged(oldLeadValue < newLeadValue);
                if(oldEvidenceValue != newEvidenceValue && onMagicEvidenceChanged != null) onMagicEvidenceChanged(oldEvidenceValue < newEvidenceValue);
            } else
            _magicLead = now;
        }
    }

    public int diplomacyLead
    {
        get
        {
            return _diplomacyLead;
        }
        set
        {
			int now = isCharacter ? Mathf.Max(0, value) : value;
            if (_diplomacyLead != now && isCharacter)
            {
                int oldLeadValue = recalculatedDiplomacyLead;
                int oldEvidenceValue = recalculatedDiplomacyEvidence;
                _diplomacyLead = now;
                int newLeadValue = recalculatedDiplomacyLead;
                int newEvidenceValue = recalculatedDiplomacyEvidence;

                if(oldLeadValue != newLeadValue && onDiplomacyLeadChanged != null) onDiplomacyLeadChanged(oldLeadValue < newLeadValue);
                if(oldEvidenceValue != newEvidenceValue && onDiplomacyEvidenceChanged != null) onDiplomacyEvidenceChanged(oldEvidenceValue < newEvidenceValue);
            } else
            _diplomacyLead = now;
        }
    }

    public int combatLead
    {
        get
        {
            return _combatLead;
        }
        set
        {
			int now = isCharacter ? Mathf.Max(0, value) : value;
			if (_combatLead != now && isCharacter)
            {
                int oldLeadValue = recalculatedCombatLead;
                int oldEvidenceValue = recalculatedCombatEvidence;
                _combatLead = now;
                int newLeadValue = recalculatedCombatLead;
                int newEvidenceValue = recalculatedCombatEvidence;

                if(oldLeadValue != newLeadValue && onCombatLeadChanged != null) onCombatLeadChanged(oldLeadValue < newLeadValue);
                if(oldEvidenceValue != newEvidenceValue && onCombatEvidenceChanged != null) onCombatEvidenceChanged(oldEvidenceValue < newEvidenceValue);
            } else
            _combatLead = now;
        }
    }

    /// <summary>
    /// False by default. It decides clamping and events in all three setters.
    /// </summary>
    public bool isCharacter
    {
        get; set;
    }

    /// <summary>
    /// Setting the flag first means a character reset raises decrease events for any split value
    /// that falls to zero.
    /// </summary>
    public void Reset(bool isCharacter = false) {
        this.isCharacter = isCharacter;
        magicLead = 0;
        diplomacyLead = 0;
        combatLead = 0;
    }


    /// <summary>
    /// Negated leads with zero ratios and isCharacter false, so the negative values are kept and
    /// their split values are the raw leads.
    /// </summary>
    public LeadModel Invers
    { 
        get { 
            return new LeadModel {
                magicLead = -magicLead,
                diplomacyLead = -diplomacyLead,
                combatLead = -combatLead
            }; 
        }
        
    }

    public int recalculatedMagicLead
    {
        get
        {
            if (magicEvidenceRatio == 0)
            {
                return magicLead;
            }
            // C# keeps the sign on % and truncates /, e.g. lead 7, ratio 3 gives lead 1 and
            // evidence 2, while lead -7 gives -1 and -2.
            return magicLead % magicEvidenceRatio;
        }
    }

    public int recalculatedMagicEvidence
    {
        get
        {
            if (magicEvidenceRatio == 0)
            {
                return 0;
            }
            return magicLead / magicEvidenceRatio;
        }
        set
        {
            // Keeps the leftover lead, e.g. ratio 3, lead 7, setting evidence 4 gives 4*3+1 = 13.
            // It goes through the setter, so events may fire.
            magicLead = value * magicEvidenceRatio + recalculatedMagicLead;
        }
    }
    public int recalculatedDiplomacyLead
    {
        get
        {
            if (diplomacyEvidenceRatio == 0)
            {
                return diplomacyLead;
            }
            return diplomacyLead % diplomacyEvidenceRatio;
        }
    }
    public int recalculatedDiplomacyEvidence
    {
        get
        {
            if (diplomacyEvidenceRatio == 0)
            {
                return 0;
            }
            return diplomacyLead / diplomacyEvidenceRatio;
        }
        set
        {
            diplomacyLead = value * diplomacyEvidenceRatio + recalculatedDiplomacyLead;
        }
    }
    public int recalculatedCombatLead
    {
        get
        {
            if (combatEvidenceRatio == 0)
            {
                return combatLead;
            }
            return combatLead % combatEvidenceRatio;
        }
    }
    public int recalculatedCombatEvidence
    {
        get
        {
            if (combatEvidenceRatio == 0)
            {
                return 0;
            }
            return combatLead / combatEvidenceRatio;
        }
        set
        {
            combatLead = value * combatEvidenceRatio + recalculatedCombatLead;
        }
    }

    /// <summary>
    /// Sums the raw leads, before any split into evidence.
    /// </summary>
    public int leadSum() {
		return combatLead + diplomacyLead + magicLead;
	}
}
