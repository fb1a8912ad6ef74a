/*
 * Resource made of other resources: it is met only if each member is met, and applying it applies
 * every member in insertion order. Two builders fill it, one from a Hashtable of named amounts and
 * one from a LeadModel's split values. getAmount turns a raw table value into an int, either a
 * plain number or a variable amount scaled and offset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[SerializeAll]
public class ResourceSet : Resource
{
	private List<Resource> resources = new List<Resource> ();

	public ResourceSet () : base ()
	{
	}

	public void Add (Resource resource) {
		resources.Add (resource);
	}

	/// <summary>
	/// Stops at the first member that fails. An empty set evaluates to true.
	/// </summary>
	public override bool evaluate()
	{
		foreach (Resource resource in resources) {
			if(!resource.evaluate())
				return false;
		}
		return true;
	}
	
	public override void applay()
	{
		foreach (Resource resource in resources) {
			resource.applay();
		}
	}
	
	public override string activityIcon
	{
		get {
			return string.Empty;
		}
	}
	
	public override string activityLabel
	{
		get {
			return string.Empty;
		}
	}
	
	public override string msgSfx
	{
		get
		{
			return "Loot-Receive-Many";
		}
	}

	/// <summary>
	/// Returns the live list, so callers' changes affect this set.
	/// </summary>
	public List<Resource> Resources {
		get {
			return resources;
		}
	}
	
	/// <summary>
	/// Keys are checked in a fixed order, and absent keys add nothing, so an empty table gives an
	/// empty set. All members get the same character.
	/// </summary>
	public static ResourceSet create(Hashtable resource, Character character = null)
	{
		ResourceSet resourceSet = new ResourceSet ();
		if(resource["DiplomacyEvidence"] != null) {
			resourceSet.Add(new DiplomacyEvidenceResource(getAmount(resource["DiplomacyEvidence"]),character));
		}
		if(resource["DiplomacyLead"] != null) {
			resourceSet.Add(new DiplomacyLeadResource(getAmount(resource["DiplomacyLead"]),character));
		}
		if(resource["MagicEvidence"] != null) {
			resourceSet.Add(new MagicEvidenceResource(getAmount(resource["MagicEvidence"]),character));
		}
		if(resource["MagicLead"] != null) {
			resourceSet.Add(new MagicLeadResource(getAmount(resource["MagicLead"]),character));
		}
		if(resource["CombatEvidence"] != null) {
			resourceSet.Add(new CombatEvidenceResource(getAmount(resource["CombatEvidence"]),character));
		}
		if(resource["CombatLead"] != null) {
			resourceSet.Add(new CombatLeadResource(getAmount(resource["CombatLead"]),character));
		}
		if(resource["Gold"] != null) {
			resourceSet.Add(new GoldResource(getAmount(resource["Gold"]),character));
		}
		if(resource["VictoryPoints"] != null) {
			resourceSet.Add(new VictoryPointsResource(getAmount(resource["VictoryPoints"]),character));
		}
		if(resource["CompletedQuests"] != null) {
			resourceSet.Add(new CompletedQuestsResource(getAmount(resource["CompletedQuests"]),character));
		}
		if(resource["BattleWon"] != null) {
			resourceSet.Add(new BattleWonResource(getAmount(resource["BattleWon"]),character, false));
		}
		if(resource["BattleEngaded"] != null) {
			resourceSet.Add(new BattleEngadedResource(getAmount(resource["BattleEngaded"]),character, false));
		}
		return resourceSet;
	}
	
	/// <summary>
	/// Uses the split values, e.g. magic ratio 3 and lead 7 add MagicEvidence 2 and MagicLead 1.
	/// Zero parts are skipped.
	/// </summary>
	public static ResourceSet create (LeadModel leadModel, Character character = null)
	{
		ResourceSet resourceSet = new ResourceSet ();
		
		if (leadModel.recalculatedDiplomacyEvidence != 0)
		{
			resourceSet.Add (new DiplomacyEvidenceResource (leadModel.recalculatedDiplomacyEvidence, character));
		}
		if (leadModel.recalculatedDiplomacyLead != 0)
		{
			resourceSet.Add (new DiplomacyLeadResource (leadModel.recalculatedDiplomacyLead, character));
		}
		if (leadModel.recalculatedMagicEvidence != 0)
		{
			resourceSet.Add (new MagicEvidenceResource (leadModel.recalculatedMagicEvidence, character));
		}
		if (leadModel.recalculatedMagicLead != 0)
		{
			resourceSet.Add (new MagicLeadResource (leadModel.recalculatedMagicLead, character));
		}
		if (leadModel.recalculatedCombatEvidence != 0)
		{
			resourceSet.Add (new CombatEvidenceResource (leadModel.recalculatedCombatEvidence, character));
		}
		if (leadModel.recalculatedCombatLead != 0)
		{
			resourceSet.Add (new CombatLeadResource (leadModel.recalculatedCombatLead, character));
		}
		
		return resourceSet;
	}

	static bool IsHashtableObject(object obj) {
		// Exact type match, so a Hashtable subclass is treated as a plain value. A null argument
		// throws NullReferenceException, and create checks for null before calling.
		return obj.GetType() == typeof(Hashtable);
	}

	/// <summary>
	/// Variable amounts compute raw * multiply + additional, e.g. 3 * 2 + 1 = 7, with multiply
	/// defaulting to 1 and additional to 0. A table without variable_amount logs a warning and
	/// gives 0. Any other value is unboxed as int, which throws InvalidCastException for other
	/// boxed types.
	/// </summary>
	public static int getAmount(object amount) {
		if(IsHashtableObject(amount)) {
			Hashtable table = (Hashtable) amount;
			if(table["variable_amount"] != null) {
				VariableAmount variableAmount = EnumUtils.Parse<VariableAmount>((string) table["variable_amount"]).Value;
				
				int additionalAmount = 0;
				if(table["additional_amount"] != null) {
					additionalAmount = (int) table["additional_amount"];
				}
				int multiplyAmount = 1;
				if(table["multiply_amount"] != null) {
					multiplyAmount  = (int) table["multiply_amount"];
				}
				int rawAmount = BattleResultCallbackCommand.GetVariableAmount(variableAmount, table["params"]);

				return rawAmount * multiplyAmount + additionalAmount;
			} else {
				Debug.LogWarning(" Used invalid variable_amount param ");
				return 0;
			}
		} else {
			return (int) amount;
		}
	}
}
