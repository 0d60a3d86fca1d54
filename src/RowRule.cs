/*
 * Serializable pairing of a row position with a row type, with a readable ToString and a
 * comparison of both fields.
 */
using System;
using UnityEngine;

[System.Serializable]
public class RowRule {

    public RowPosition position;
	public TerrainRowType rowType;

    public RowRule ( RowPosition p , TerrainRowType t ) {
        this.position = p;
        this.rowType = t;
    }

    public override string ToString()
    {
        return string.Format("[RowRule] {0} , {1}" , this.position , this.rowType);
    }

    /// <summary>
    /// This overloads object.Equals rather than overriding it, so List lookups and hashing still
    /// compare by reference.
    /// </summary>
    public bool Equals ( RowRule compareRule ) {
        return ( (compareRule.position == this.position) && (this.rowType == compareRule.rowType) );
    }
}
