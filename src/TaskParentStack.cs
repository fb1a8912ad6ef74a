/*
 * Wraps a stack of task parents so that Pop, Peek and CurrentCard return null on an empty stack
 * instead of throwing. Print lists the card id of each entry, top first, for logging.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
 * Stack per l'esecuzione dei Task.
 **/
public class TaskParentStack {

	Stack<TaskPanert> stack = new Stack<TaskPanert>();

	public TaskParentStack() { }

	public void Push(TaskPanert taskParent) {
		stack.Push(taskParent);
	}

	/// <summary>
	/// Returns null when empty, so callers must check the result before use.
	/// </summary>
	public TaskPanert Pop() {
		TaskPanert task = null;
		if (stack.Count > 0) {
			task = stack.Pop();
		}
		return task;
	}

	/**
	 * Esamina ma non rimuove il task più in alto
	 **/
	public TaskPanert Peek() {
		TaskPanert task = null;
		if (stack.Count > 0) {
			task = stack.Peek();
		}
		return task;
	}

	/**
	 * Restituisce la carta corrente
	 **/
	public Card CurrentCard() {
		// Only the top task's card is read; lower entries are ignored.
		if (stack.Count > 0) {
			return stack.Peek().getParentCard();
		}
		return null;
	}

	public int Count {
		get { return stack.Count; }
	}

	public void Clear() {
		stack.Clear();
	}
	
	public string Print() {
		if(stack.Count > 0) {
			List<string> cardIds = new List<string>();
			// A Stack enumerates from top to bottom, so the most recently pushed task is listed
			// first; a null task or card prints a placeholder.
			foreach(TaskPanert taskParent in stack) {
				string cardId = " - null - ";
				
				if(taskParent != null) {
					Card card = taskParent.getParentCard();
					if(card != null) {
						cardId = card.id;
					}
				}
				cardIds.Add(cardId);
			}
			return string.Join("\n\t", cardIds.ToArray());
		}
		return " - empty - ";
	}
}
