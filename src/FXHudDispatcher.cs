/*
 * Maps each resource change onto one of two particle effects. Every public DispatchX method hands
 * its gain and loss pair to Dispatch, which picks one by the flag and activates it.
 */
using UnityEngine;

/// <summary>
/// Effects on a player's tile when another player's resources change: each resource has a gain and
/// a loss effect, played by activating it.
/// </summary>
public class FXHudDispatcher : MonoBehaviour
{
	/// <summary>
	/// Set in the Inspector. Any field left empty turns its dispatch into a no-op, because Dispatch
	/// skips null effects.
	/// </summary>
	public DeactivableParticleSystem questAdd, questRemove;
	public DeactivableParticleSystem vpAdd, vpRemove;
	public DeactivableParticleSystem proofRedAdd, proofRedRemove;
	public DeactivableParticleSystem proofBlueAdd, proofBlueRemove;
	public DeactivableParticleSystem proofPurpleAdd, proofPurpleRemove;
	public DeactivableParticleSystem leadRedAdd, leadRedRemove;
	public DeactivableParticleSystem leadBlueAdd, leadBlueRemove;
	public DeactivableParticleSystem leadPurpleAdd, leadPurpleRemove;
	public DeactivableParticleSystem goldAdd, goldRemove;

	private void Dispatch(bool isAdd, DeactivableParticleSystem add, DeactivableParticleSystem remove)
	{
		// True picks the gain effect and false the loss effect: DispatchGold(false) activates
		// goldRemove.
		DeactivableParticleSystem fx = isAdd ? add : remove;
		if (fx != null)
		{
			fx.Activate();
		}
	}

	public void DispatchQuest(bool isAdd) { Dispatch(isAdd, questAdd, questRemove); }
	public void DispatchVP(bool isAdd) { Dispatch(isAdd, vpAdd, vpRemove); }
	public void DispatchProofRed(bool isAdd) { Dispatch(isAdd, proofRedAdd, proofRedRemove); }
	public void DispatchProofBlue(bool isAdd) { Dispatch(isAdd, proofBlueAdd, proofBlueRemove); }
	public void DispatchProofPurple(bool isAdd) { Dispatch(isAdd, proofPurpleAdd, proofPurpleRemove); }
	/// <summary>
	/// The Leda methods drive the lead fields, so DispatchLedaRed plays leadRedAdd or
	/// leadRedRemove.
	/// </summary>
	public void DispatchLedaRed(bool isAdd) { Dispatch(isAdd, leadRedAdd, leadRedRemove); }
	public void DispatchLedaBlue(bool isAdd) { Dispatch(isAdd, leadBlueAdd, leadBlueRemove); }
	public void DispatchLedaPurple(bool isAdd) { Dispatch(isAdd, leadPurpleAdd, leadPurpleRemove); }
	public void DispatchGold(bool isAdd) { Dispatch(isAdd, goldAdd, goldRemove); }
}
