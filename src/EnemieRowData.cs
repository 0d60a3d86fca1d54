/*
 * Holds the enemy definitions that a world's enemy row draws from.
 */
using System.Collections.Generic;

public class EnemieRowData : BasicRowData
{
    public List<EnemieData> enemies;
}
