/*
 * Keeps an ordered list of reactions. Start initialises each one, and React runs them in array
 * order, passing this collection. Entries that are DelayedReaction are cast first so their Init
 * and React calls resolve against that type.
 */
using UnityEngine;

public class ReactionCollection : MonoBehaviour {

	public Reaction[] reactions = new Reaction[0];

	private void Start()
	{
		for (int i = 0; i < reactions.Length; i++) 
		{
			DelayedReaction delayedReaction=reactions[i] as DelayedReaction;

			//检查类型
			if(delayedReaction)
			{
				delayedReaction.Init();
			}
			else
				reactions[i].Init ();
		}
	}


	public void React()
	{
		for (int i = 0; i < reactions.Length; i++) 
		{
			DelayedReaction delayedReaction=reactions[i] as DelayedReaction;
		
			if(delayedReaction)
			{
				delayedReaction.React(this);
			}
			else
				reactions[i].React (this);
		}
	}

}
