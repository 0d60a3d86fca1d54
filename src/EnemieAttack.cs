/*
 * Describes one scheduled UFO attack: spawn time, enemy id and column x, built from arguments or
 * from a JSON node with keys "t", "e" and "x". Every constructor but the empty one goes through
 * Initialize, which also copies the attack's duration from the current world's enemy row data, and
 * GetJSON writes the same three keys back.
 */
using SimpleJSON;
using UnityEngine;

public class OvniAttackConfig : EnemieAttackConfig
{
    public int x;
    public OvniAttackConfig()
    {

    }
    public OvniAttackConfig(float _spawnTime, int _eID, int _x)
    {
        Initialize(0, _eID, _spawnTime, _x, null);
    }
    public OvniAttackConfig(int _id, JSONNode data, EnemieGenerator _controller)
    {
        Initialize(_id, data["e"].AsInt, data["t"].AsFloat ,data["x"].AsInt, _controller);
    }
    public OvniAttackConfig(int _id, int _eID, float _spawnTime, int _x, EnemieGenerator _controller)
    {
        Initialize(_id, _eID, _spawnTime, _x, _controller);
    }
    public void Initialize(int _id = 0, int _eID = 0, float _spawnTime = 0, int _x = 0, EnemieGenerator _controller = null)
    {
        EnemieRowData t = (EnemieRowData)TerrainGenerator.instance.currentWorld.GetRowOfType(TerrainRowType.ENEMIE);
        id = _id;
        eID = _eID;
        spawnTime = _spawnTime;
        x = _x;
        // The eID must be in the world's enemy list, because Find returns null otherwise and
        // reading attackDuration then throws.
        attackDuration = t.enemies.Find(e => e.id == eID).attackDuration;
        parent = _controller;
    }
    public override JSONNode GetJSON()
    {
        JSONNode info = new JSONClass();
        info["t"] = new JSONData(spawnTime.ToString("F"));
        info["e"] = new JSONData(eID.ToString());
        info["x"] = new JSONData(x.ToString());
        return info;
    }
}
