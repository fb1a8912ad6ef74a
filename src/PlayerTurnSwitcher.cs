/*
 * Keeps the turn order. Init picks the playing characters from a given list, and Next advances to
 * the following one and raises a switch or game-over event. Each character's orderIndex is kept as
 * its distance after the current one. Disconnects are only flagged by Remove and carried out at
 * the start of the next Next call. Type lookups use a dictionary built once in Awake from the full
 * character list.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerTurnSwitcher : MonoBehaviour {
    public delegate void VoidCharacterDelegate(Character character, bool isNewTurn);
    public delegate void VoidDelegate();

    public List<Character> characters;

    public event VoidCharacterDelegate onCharacterSwitch;
	public event VoidDelegate onGameOver;

    private int currentCharacterIndex;
    private Dictionary<Character.Type, Character> characterByTypeDictionary = new Dictionary<Character.Type, Character>();
    private List<Character> playingCharacters = new List<Character>();

    void Awake() {
        updateCharacterOrderIndex();
        registerCharacters();
    }

    public void Init(List<Character.Type> orderedPlaingCharacters) {
        currentCharacterIndex = 0;
        playingCharacters.Clear();

        // All characters are reset and hidden first. Then only the listed, non-disabled ones are
        // shown and added, so the given order becomes the turn order.
        foreach (Character character in characters) {
            character.Reset();
            NGUITools.SetActive(character.gameObject, false);
        }

        foreach (Character.Type characterType in orderedPlaingCharacters) {
            Character character = GetCharacterByType(characterType);
            // PlayerMode is tested as a flag set, so any mode carrying Disabled is left out.
            if ((character.playerMode & Character.PlayerMode.Disabled) == 0) {
                NGUITools.SetActive(character.gameObject, true);
                playingCharacters.Add(character);
            }
        }
        updateCharacterOrderIndex();
    }

    public void Remove(Character character) {
        if (character != null) {
            // Only flags the character; it stays in the turn order until validateRemove finds it
            // as the current character.
            character.disconnected = true;
        }
    }

    public void validateRemove() {
        Character character = CurrentCharacter;
        if (character.disconnected) {
            character.playerMode = Character.PlayerMode.Disabled;
            character.orderIndex = -1;
            // Stepping back one lets the +1 in Next land on the character that slid into the
            // removed slot: removing index 1 of 3 leaves index 0, and Next moves on to the new
            // index 1.
            currentCharacterIndex--;
            playingCharacters.Remove(character);

            character.Reset();
            NGUITools.SetActive(character.gameObject, false);
        }
    }

    public void Next() {
        validateRemove();

        int newCharacterIndex = (currentCharacterIndex + 1) % playingCharacters.Count;
        // Wrapping to an index not above the old one starts a new round. With three players, 2 → 0
        // is a new turn, and with one player every call is.
        bool isNewTurn = currentCharacterIndex >= newCharacterIndex;
        /**
		 * If newCharacterIndex is less or equal to currentCharacterIndex, than we start new turn
         */
        if (isNewTurn && GameStateController.Get.gameOver) {
            //game is over, time for summary scene
            if (onGameOver != null) onGameOver();
        } else {
            // When gameOver is set, this branch runs only mid-round; at a round boundary
            // onGameOver fires instead and the index stays where it is.
            currentCharacterIndex = newCharacterIndex;
            updateCharacterOrderIndex();
            //update active character and switch to the next turn

            if (onCharacterSwitch != null) onCharacterSwitch(CurrentCharacter, isNewTurn);
        }

    }

    private void updateCharacterOrderIndex() {
        int relativeIndex = 0;
        foreach (Character character in playingCharacters) {
            // With four players and current index 2, list positions 0 to 3 get order 2, 3, 0 and
            // 1, so the current character is always 0.
            character.orderIndex = relativeIndex - currentCharacterIndex;
            if (character.orderIndex < 0) character.orderIndex += playingCharacters.Count;
            relativeIndex++;
        }
    }

    private void registerCharacters() {
        foreach (Character character in characters) {
            // Dictionary.Add throws if two characters share a type.
            characterByTypeDictionary.Add(character.characterType, character);
        }
    }

    public Character GetCharacterByType(Character.Type characterType) {
        Character character = null;
        if (!characterByTypeDictionary.TryGetValue(characterType, out character)) {
            Debug.LogWarning("GetCharacterByType unsuported CharacterType: "+characterType);
        }
        return character;
    }

    public Character GetCharacterByRemoteName(string remoteName) {
        return characters.Find(delegate(Character candidate) {
            return candidate.remoteName == remoteName;
        });
    }

    /**
     * Get all characters except given character
     */
    public List<Character> GetOtherPlayingCharacters(Character character) {
        // Matching is by character type, not by reference.
        return playingCharacters.FindAll(delegate(Character candidate) {
            return candidate.characterType != character.characterType;    
        });
    }

    /**
     * Get all characters  
     */
    public List<Character> GetAllPlayingCharacters() {
        // Returns the live internal list, so changes made by a caller alter the turn order.
        return playingCharacters;
    }

    public Character CurrentCharacter {
        get {
            return this.playingCharacters[this.currentCharacterIndex];
        }
    }
}
