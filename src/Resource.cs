/*
 * Abstract base for a game resource that has an amount, a reset flag and the type of the character
 * it belongs to. Subclasses decide whether it can be met, how it is applied, and its icon and
 * label. The character is stored only by type and looked up through GameStateController each time
 * it is needed.
 */
using UnityEngine;


[SerializeAll]
public abstract class Resource
{
    protected int amount = 0;

    protected bool reset;
	protected Character.Type characterType;


	public Resource()
	{
	}

    public Resource(int amount, Character character, bool reset = false)
    {
        this.amount = amount;
        this.reset = reset;
		// A null character stores NONE, which getCharacter turns into whoever is the current
		// character when it is called.
		characterType = character != null ? character.characterType : Character.Type.NONE;
    }
    public abstract bool evaluate();

    public abstract void applay();

    public abstract string activityIcon { get; }
    public abstract string activityLabel { get; }
    
    public virtual string msgSfx
    {
        get
        {
            // Default sound name, overridden by ResourceSet.
            return "Loot-Receive-Thing";
        }
    }

    protected Character getCharacter() {
		if(characterType == Character.Type.NONE) {
			return GameStateController.Get.currentCharacter;
		}
		return GameStateController.Get.GetCharacterByType(characterType);
    }

    /// <summary>
    /// With no argument, it checks the resource's own resolved character, so a NONE-type resource
    /// is always the current character.
    /// </summary>
    protected bool isCurrentCharacter(Character character = null) {
        if(character == null) character = getCharacter();
        return character == GameStateController.Get.currentCharacter;
    }

    public int Amount
    {
        get
        {
            return amount;
        }
    }
}
