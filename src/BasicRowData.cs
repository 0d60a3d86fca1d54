/*
 * Holds tuning for one terrain row type as a ScriptableObject asset: rule lists that forbid or
 * require this row, curves sampled at the generator's current row index, and a set of mountain
 * pieces. Mountain lookup first looks for a piece whose options say it goes before the next row
 * type. Otherwise it falls back to a random piece of the same architecture that has no row
 * options, narrowed toward a priority drawn from MathUtilities.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class BasicRowData : ScriptableObject {

    public TerrainRowType type;
    /// <summary>
    /// Kept on the instance and reused by GetRandomMountainOfArquitecture; the parameterless
    /// constructor seeds it from the clock.
    /// </summary>
    System.Random random = new System.Random();

    [Header("Reglas de prohibición de la fila")]
    public List<RowRule> forbiddenRules; //avoid this rules

    [Header("Reglas de obligación de la fila")]
    public List<RowRule> mustRules; // require this rules

    [Header("A partir de qué distancia")]
    public int minZ;

    [Header("Curva de Prioridad")]
    public AnimationCurve priorityCurve;

    [Header("Curva de Máxima distancia sin filas")]
    public AnimationCurve maxDistanceWithoutAppearCurve;

    [Header("Tiempo de loop (online)")]
    public float loopTime;

    // attributes to generate consecutive rows
    [Header("Número de filas seguidas")]
    public int minRowAmount;

    public AnimationCurve rowStackAmountCurve;
    [Header("Numero de filas de reposo despues")]
    public AnimationCurve relaxDistanceCurve;
    [Header("Prioridad de crear filas de reposo despues")]
    public AnimationCurve relaxDistancePriorityCurve;

    public List<WorldMountainData> mountains;

    /// <summary>
    /// Curve value at the generator's current row index, rounded to the nearest int: a curve giving
    /// 2.7 yields 3. The three properties below work the same way on their own curves.
    /// </summary>
    public int rowPriority {
        get{
            return Mathf.RoundToInt(priorityCurve.Evaluate(TerrainGenerator.instance.rowGenerationIndex));
        }
    }

    public int maxDistanceWithoutAppear {
        get {
            return Mathf.RoundToInt(maxDistanceWithoutAppearCurve.Evaluate(TerrainGenerator.instance.rowGenerationIndex));
        }
    }

    public int relaxDistanceValue {
        get {
            return Mathf.RoundToInt(relaxDistanceCurve.Evaluate(TerrainGenerator.instance.rowGenerationIndex));
        }
    }

    public int relaxDistancePriorityValue {
        get {
            return Mathf.RoundToInt(relaxDistancePriorityCurve.Evaluate(TerrainGenerator.instance.rowGenerationIndex));
        }
    }

    // Decouples process of checking the rules of a road
    public virtual RowRuleResult CheckRules(List<RowRule> rules) {
        // The whole forbidden list is checked before any must rule, so a rule list that matches
        // both lists yields FORBIDDEN. One shared rule, compared with Equals, is enough for a
        // match. Null or empty lists fall through to AVAILABLE.
        if (forbiddenRules != null) {
            foreach (RowRule forbiddenRule in forbiddenRules) {
                foreach (RowRule rule in rules) {
                    if (forbiddenRule.Equals(rule)) {
                        return RowRuleResult.FORBIDDEN;
                    }
                }
            }
        }

        if (mustRules != null) {
            foreach (RowRule mustRule in mustRules) {
                foreach (RowRule rule in rules) {
                    if (mustRule.Equals(rule)) {
                        return RowRuleResult.MUST;
                    }
                }
            }
        }

        return RowRuleResult.AVAILABLE;
    }

    public WorldMountainData GetMountainForRow(TerrainRowType arquitecture, TerrainRowType nextArquitecture) {

        // Only pieces of this architecture that carry row options are candidates here. The first
        // one, in list order, with a BEFORE option for the next row type wins.
        List<WorldMountainData> result = mountains.FindAll(m => m.arquitecture == arquitecture && m.rows != null && m.rows.Count > 0);

        if(result == null || result.Count == 0) {
            return GetRandomMountainOfArquitecture(arquitecture);
        }

        foreach (WorldMountainData mountain in result) {
            foreach (WorldMountainRowOption option in mountain.rows) {
                if (option.position == WorldObstacleRowOptionPosition.BEFORE && option.rowType == nextArquitecture) {
                    return mountain;
                }
            }
        }

        return GetRandomMountainOfArquitecture(arquitecture);
    }

    public WorldMountainData GetRandomMountainOfArquitecture(TerrainRowType arquitecture) {
        if (mountains == null || mountains.Count == 0) {
            return null;
        }

        WorldMountainPriority priority = MathUtilities.GetMountainPriority();

        // The fallback pool is the opposite set: pieces of this architecture with no row options.
        // Priority narrowing applies only when there are two or more candidates and at least one
        // matches; a single candidate is returned whatever its priority.
        List<WorldMountainData> result = mountains.FindAll(wd => wd.arquitecture == arquitecture && (wd.rows == null || wd.rows.Count == 0));
        if (result.Count > 1) {
            int matchCount = result.Count(m => m.priority == priority);

            if (matchCount > 0) {
                result = result.FindAll(m => m.priority == priority);
            }
        }

        // With no candidate at all, the first mountain in the list is returned even if its
        // architecture differs.
        if (result == null || result.Count == 0) {
            return mountains[0];
        }

        return result[random.Next(0, result.Count)];
    }
}
