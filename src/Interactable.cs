/*
 * Interact only hands off to the assigned ReactionCollection.
 */
using UnityEngine;

public class Interactable : MonoBehaviour {

	public Transform interactionLocation;

	public ReactionCollection defaultReactionCollection;

	public void Interact()
	{
		defaultReactionCollection.React ();
	}
}
