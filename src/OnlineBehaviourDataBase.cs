/*
 * Base record for scheduled lane items, holding an id, a spawn time and an alert flag. Its GetJSON
 * returns an empty object unless a subclass overrides it.
 */
using SimpleJSON;

public class OnlineBehaviourDataBase
{
	public int id;
	public float spawnTime;
	public bool alertDone;

	public OnlineBehaviourDataBase ()
	{
	}

	public virtual JSONNode GetJSON () {
		return new JSONClass ();
	}
}
