/*
 * An enemy attack with a side, built either from values or from compact JSON, and written back
 * with the same keys.
 */
using SimpleJSON;

public class KrakenAttackConfig : EnemieAttackConfig
{
	public int side;

	public KrakenAttackConfig()
	{
	}

	public KrakenAttackConfig(float _spawnTime, int _eID, int _side)
	{
		Initialize(0, _eID, _spawnTime, _side);
	}

	/// <summary>
	/// Reads e as eID, t as spawn time and s as side; the id is passed in separately because
	/// GetJSON does not write it.
	/// </summary>
	public KrakenAttackConfig(int _id, JSONNode data, EnemieGenerator _controller)
	{
		Initialize(_id, data["e"].AsInt, data["t"].AsFloat, data["s"].AsInt, _controller);
	}

	public KrakenAttackConfig(int _id, int _eID, float _spawnTime, int _side, EnemieGenerator _controller)
	{
		Initialize(_id, _eID, _spawnTime, _side, _controller);
	}

	/// <summary>
	/// Every constructor except the parameterless one ends up here. attackDuration comes from the
	/// entry in the world's ENEMIE row data whose id equals eID, so that entry must exist. Without
	/// a controller, parent stays null, and elapsedTime cannot be read until it is set.
	/// </summary>
	public void Initialize(int _id = 0, int _eID = 0, float _spawnTime = 0f, int _side = 0, EnemieGenerator _controller = null)
	{
		EnemieRowData enemieRowData = (EnemieRowData)TerrainGenerator.instance.currentWorld.GetRowOfType(TerrainRowType.ENEMIE);
		id = _id;
		eID = _eID;
		spawnTime = _spawnTime;
		side = _side;
		attackDuration = enemieRowData.enemies.Find((EnemieData e) => e.id == eID).attackDuration;
		parent = _controller;
	}

	public override JSONNode GetJSON()
	{
		JSONNode json = new JSONClass();
		// The F format rounds the spawn time to the culture's default decimals; with two, 3.456
		// becomes 3.46.
		json["t"] = new JSONData(spawnTime.ToString("F"));
		json["e"] = new JSONData(eID.ToString());
		json["s"] = new JSONData(side.ToString());
		return json;
	}
}
