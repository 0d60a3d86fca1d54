/*
 * A scheduled enemy attack whose timing is measured against the owning generator's clock.
 */
using SimpleJSON;

public class EnemieAttackConfig : OnlineBehaviourDataBase
{
	public EnemieBehaviour enemie;

	public EnemieGenerator parent;

	public int eID;

	public float attackDuration = 20;

	/// <summary>
	/// Requires parent to be set. For example, spawnTime 5 and a parent time of 12 give 7 s
	/// elapsed, and with the default 20 s the attack finishes at 25.
	/// </summary>
	public float elapsedTime => parent.currentTime - spawnTime;

	public float finishTime => spawnTime + attackDuration;

	public override JSONNode GetJSON()
	{
		return new JSONClass();
	}
}
