using SimpleJSON;

public class EnemieAttackConfig : OnlineBehaviourDataBase
{
	public EnemieBehaviour enemie;

	public EnemieGenerator parent;

	public int eID;

	public float attackDuration;

	/// <summary>
	/// Seconds since this attack spawned on the parent's clock; needs parent set.
	/// </summary>
	public float elapsedTime => parent.currentTime - spawnTime;

	public float finishTime => spawnTime + attackDuration;

	public override JSONNode GetJSON()
	{
		JSONNode result = new JSONClass();
		return result;
	}
}
