using UnityEngine;

public class MeteoritoBehaviour : MonoBehaviour {
	public Block currentBlockInfo;

    public void InitMeteorito()
    {
        DecideCubeTarget();
    }

    /// <summary>
    /// Row is between 4 rows into the live window and six rows before its last row (rows before the
    /// window are gone), and the column is 3..5, since Range with ints excludes the upper bound.
    /// </summary>
    public void DecideCubeTarget()
    {
        //Buscar la fila ...
		int z =  Random.Range(TerrainGenerator.instance.currentRows[0].zPosition + 4, TerrainGenerator.instance.currentRows[TerrainGenerator.instance.currentRows.Count - 1].zPosition - 6);
		//... y la columna aleatoria
		int x = Random.Range(3, 6);

		currentBlockInfo = TerrainGenerator.instance.RowInZ(z).BlockInX(x);

		this.transform.parent.position = currentBlockInfo.transform.position;

        this.GetComponent<Animation>().Play();
    }

    /// <summary>
    /// Intended to be called by the fall animation on impact.
    /// </summary>
    public void OnMeteoritoFall()
    {
        this.GetComponent<Animation>().Stop();
        DestroyCubes();
    }

    public void DestroyCubes()
    {
		AudioManager.instance.PlayClip("Effects", "earthQuake");

		// Breaks a big area with holes around the target block, which can kill the player: the
		// local player's cell is the one checked (each side drops its own meteors).
		currentBlockInfo.BreakBlock(true, BREAK_TYPE.METHEORITE, BREAK_SIZE.BIG, BREAK_FORCE.ALL_AND_HOLES, 2.5f, true);

		this.transform.parent.GetComponent<PoolItem>().Recycle();
    }
}
