/*
 * Builds and streams an endless lane-based level. GenerateTerrain picks a sequence of row types
 * from the current world's row rules into rows_raw. It also writes each row (blocks, speeds,
 * obstacle ids, mountain id) into a JSON document under "W" and "R". ReadTerrain and ReadRow turn
 * that JSON into BasicRow objects in totalRows. A full generation only writes JSON, while the
 * incremental path reads each appended row at once. OnStartTerrain then runs UpdateTerrain, which
 * loads the first range+1 rows into currentRows, ticks the dynamic rows each frame and advances
 * the window when the camera's rounded z grows. MoveTerrain drops the oldest row, generates more
 * on demand and lets OnMoveTerrain recycle and spawn side mountains, so totalRows must hold more
 * than range rows before OnStartTerrain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using MEC;

/// <summary>
/// Single scene component reached through the static instance, which Awake assigns, so most callers
/// and several methods here go through TerrainGenerator.instance rather than this.
/// </summary>
public class TerrainGenerator : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake, so any access before this component has awoken sees null.
    /// </summary>
    public static TerrainGenerator instance;

    public bool tutorialEnabled = false;

    /// <summary>
    /// When true, OnStartTerrain also starts MoveTerrainAutomatic, which advances one row every
    /// movementRate seconds regardless of the camera.
    /// </summary>
    public bool automaticMove = false;

    [Header("Usar tiempo global, para sincronizar datos del terreno")]
    public bool useGlobalTime = false;

    /// <summary>
    /// Only meaningful while usePredictingTime is true; GetTrunkByTime writes the requested time
    /// here just before its first UpdatePlatforms call.
    /// </summary>
    public float predictingTime = 0f;

    /// <summary>
    /// Raised by GetTrunkByTime for the span of one trunk lookup and lowered again before it
    /// returns.
    /// </summary>
    public bool usePredictingTime = false;

    [Header("Filas en juego")]
    public List<BasicRow> currentRows;

    [Header("Filas totales")]
    public List<BasicRow> totalRows;

    [Header("Ultima fila en posicion del mundo")]
    public int zPosition;

    /// <summary>
    /// Next z at which OnMoveTerrain may place side mountains; it is a float because CUSTOM
    /// mountains advance it by a float size plus a random gap, and a full GenerateTerrain resets it
    /// to 0.
    /// </summary>
    public float mountainGenerationZ = 0f;

    [Header("World waters/others")]
    public List<WaterByTerrain> waters;
    public GameObject cityWater;
    public GameObject apocalipsisWater;
    public GameObject tribalWater;
    /// <summary>
    /// Water object picked from waters for the current world in UpdateTerrain; OnMoveTerrain moves
    /// it one unit forward per advanced row and ClearTerrain deactivates it.
    /// </summary>
    public GameObject currentWater;
    public GameObject futuristicNiebla;
    /// <summary>
    /// Spawned mountain objects still in the scene, filled by InitMountains and OnMoveTerrain and
    /// emptied by OnMoveTerrain's distance check or ClearTerrain.
    /// </summary>
    public List<WorldMountain> currentMountains;

    public List<WorldData> worlds;

    public WorldData currentWorld;

    [Header("World ambient effects")]
    public GameObject snowFlakes;
    public GameObject cookiesFlakes;

    [Header("Numero de filas a crear")]
    public int rowAmount = 100;

    [Header("Tiempo de avance del terreno")]
    public float movementRate = 1f;

    /// <summary>
    /// Row types already chosen by incremental generation but not yet turned into JSON; each
    /// incremental GenerateTerrain call emits the oldest one and only rolls a new stack when at
    /// most one is pending.
    /// </summary>
    public List<TerrainRowType> nextRows;

    /// <summary>
    /// Row index of the most recent catapult; BuildRowObstacles needs more than 50 rows after it
    /// before placing another.
    /// </summary>
    public int lastCatapultRow = 0;

    /// <summary>
    /// Rounded camera z at the last terrain advance; CheckMoveTerrainByCamera moves the terrain
    /// once per whole unit gained beyond it.
    /// </summary>
    public int lastCamZ = 0;

    [Header("Numero de filas en juego")]
    public int range = 15;//visible rows

    public bool generatingTerrain = false;

    /// <summary>
    /// Handle of the MEC UpdateTerrain coroutine, kept so ClearTerrain can kill it;
    /// StopAllCoroutines does not reach MEC coroutines.
    /// </summary>
    private CoroutineHandle updateTerrainRoutine;

    /// <summary>
    /// Current level as JSON: "W" holds the world number as a string and "R" an array with one
    /// object per row index, each carrying "t" (row type), "m" (mountain id) and type-specific keys
    /// such as "B" blocks and "s" speed.
    /// </summary>
    private JSONNode data;
    /// <summary>
    /// One row type per row index, kept in step with data["R"] so that rows_raw[i] and data["R"][i]
    /// always describe the same row.
    /// </summary>
    public List<TerrainRowType> rows_raw;
    /// <summary>
    /// Row types of the previous full generation, saved before rows_raw is replaced; UseLastTerrain
    /// puts them back.
    /// </summary>
    public List<TerrainRowType> last_rows_raw;

    /// <summary>
    /// Seeded once per component and shared by all generation rolls; UnityEngine.Random is used
    /// separately for lighting and kraken counts.
    /// </summary>
    private System.Random randomN = new System.Random();

    /// <summary>
    /// Number of rows whose type has been chosen in this run, including tutorial and relax rows; it
    /// is compared against each row's minZ and fed to the stack curve.
    /// </summary>
    public int rowGenerationIndex = 0;

    public bool day = false;

    /// <summary>
    /// Newest visible row; throws if currentRows is empty, as it is before UpdateTerrain runs or
    /// after ClearTerrain.
    /// </summary>
    public BasicRow maxRow
    {
        get
        {
            return currentRows[currentRows.Count - 1];
        }
    }

    public BasicRow minRow
    {
        get
        {
            return currentRows[0];
        }
    }

    /// <summary>
    /// Exposes the JSON document that GenerateTerrain and AddRow build.
    /// </summary>
    public JSONNode lastTerrain
    {
        get
        {
            return data;
        }
    }

    /// <summary>
    /// Creates the row lists here so methods called before OnStartTerrain can add to them.
    /// </summary>
    void Awake()
    {
        instance = this;
        currentRows = new List<BasicRow>();
        totalRows = new List<BasicRow>();
    }

    void Start ()
    {
    }

    /// <summary>
    /// Scans from the end so recently added rows are found first; returns the last row with that z,
    /// or null when none has been read.
    /// </summary>
    public BasicRow RowInZ (int z)
    {
        for (int a = totalRows.Count - 1; a >= 0; a--)
        {
            if (totalRows[a].zPosition == z)
            {
                return totalRows[a];
            }
        }

        return null;
    }

    /// <summary>
    /// Casts the row at z to TrunksRow, so z must name a water row that has already been read, or
    /// the cast or the controller access throws. The trunk is queried with prediction switched on
    /// and the opponent player passed in, and null comes back when no trunk is available or found.
    /// </summary>
    public PlatformBlockBehaviour GetTrunkByTime (float xWorld, int xBlock, int z, float time)
    {
        TrunksRow row = (TrunksRow)RowInZ(z);
        instance.usePredictingTime = true;
        instance.predictingTime = time;
        PlatformBlockBehaviour platform = null;

        // Refreshes the controller while the prediction flags are raised so the availability check
        // and lookup run on that refreshed state.
        row.controller.UpdatePlatforms();
        if (row.controller.IsTrunkAvailable(xWorld, xBlock, PlayersManager.instance.opponent))
        {
            platform = row.controller.GetTrunkByPosition(xWorld, xBlock, PlayersManager.instance.opponent);
            Debug.Log ((platform == null) ? "no ha encontrado tronco" : "tronco encontrado");
        }
        else
        {
            Debug.Log ("no hay tronco disponible");
        }

        // Lowers the flag and refreshes again before returning, so later updates of this row no
        // longer see the predicted time.
        instance.usePredictingTime = false;
        row.controller.UpdatePlatforms();

        return platform;
    }

    /// <summary>
    /// Needs totalRows filled with more than range rows, because UpdateTerrain indexes totalRows[0]
    /// through totalRows[range].
    /// </summary>
    public void OnStartTerrain ()
    {
        CameraMovement.instance.ResetCamera();


        // Baseline taken after the camera reset so only movement from this point advances rows.
        lastCamZ = Mathf.RoundToInt(Camera.main.transform.position.z);

        // The newest visible row is z = range, matching the range + 1 rows that UpdateTerrain
        // loads.
        zPosition = range;

        // Runs through MEC and keeps the handle; the automatic mover below uses Unity's own
        // coroutine system instead.
        updateTerrainRoutine = Timing.RunCoroutine (UpdateTerrain ());

        if (automaticMove)
        {
            StartCoroutine("MoveTerrainAutomatic");
        }
    }

    /// <summary>
    /// Counts trailing rows in rows_raw that are not of the given type, stopping at its latest
    /// occurrence. For [ROAD, TERRAIN, TERRAIN] and ROAD the result is 2, and when the type never
    /// appears the result is the whole count.
    /// </summary>
    public int DistanceWithoutRowType (TerrainRowType type)
    {
        int spaces = 0;
        for (int a = rows_raw.Count - 1; a >= 0; a--)
        {
            if (rows_raw[a] != type)
            {
                spaces++;
            }
            else
            {
                break;
            }
        }

        return spaces;
    }

    /// <summary>
    /// Length of the trailing run of the given type in rows_raw: [WATER, TERRAIN, TERRAIN] with
    /// TERRAIN gives 2, and a list not ending in that type, or an empty one, gives 0.
    /// </summary>
    public int DistanceWithRowType (TerrainRowType type)
    {
        int spaces = 0;
        for (int a = rows_raw.Count - 1; a >= 0; a--)
        {
            if (rows_raw[a] == type)
            {
                spaces++;
            }
            else
            {
                break;
            }
        }

        return spaces;
    }

    /// <summary>
    /// Reassigns the reference only when a non-empty previous list exists, so afterwards rows_raw
    /// and last_rows_raw name the same list object.
    /// </summary>
    public void UseLastTerrain ()
    {
        if (last_rows_raw != null && last_rows_raw.Count > 0)
        {
            rows_raw = last_rows_raw;
        }
    }

    /// <summary>
    /// Adds one generated row at a time until totalRows holds at least r + 2 rows; with r = 30 and
    /// 25 rows it loops until the count reaches 32.
    /// </summary>
    public void FixRowAmount (int r)
    {
        while (instance.totalRows.Count - 2 < r)
        {
            instance.GenerateTerrain(1, -1, true);
        }
    }

    /// <summary>
    /// Full mode (addTerrain false) resets state, picks the world, writes rows_raw and the whole
    /// JSON. totalRows is left for ReadTerrain to fill. Incremental mode (addTerrain true) refills
    /// the nextRows buffer when needed, then emits one pending row into both JSON and totalRows.
    /// </summary>
    public void GenerateTerrain (int rAmount = -1, int world = -1, bool addTerrain = false)
    {
        WorldType w = instance.currentWorld.world;
        bool rowsExit = false;

        int rowIndex = 0;

        int rowCachedRAmount = rAmount;

        // Full reset: every counter that generation rules read (index, mountain z, catapult
        // spacing, pending buffer) starts again from zero.
        if (!addTerrain)
        {

            nextRows = new List<TerrainRowType>();

            rowGenerationIndex = 0;
            mountainGenerationZ = 0;
            lastCatapultRow = 0;


            rowsExit = true;
            // World choice order: a skin challenge item overrides any argument, then -1 falls back
            // to the market selection, otherwise the passed world is used.
            if (VariablesGenerales.gameType == GameType.SkinChallenge)
            {
                world = (int)SkinChallengesController.instance.curItem.worldType;
            }
            else if (world == -1)
            {
                world = (int)MarketController.instance.currentSelection.currentInfo.worldType;
            }

            SetWorld((WorldType)world);

            // An explicit rAmount wins; -1 uses rowAmount.
            if (rAmount == -1)
            {
                rAmount = rowAmount;
            }

            // The world goes in as a string because ReadTerrain reads it back with int.Parse on
            // the string value.
            data = new JSONClass();
            data["W"] = world.ToString();
            data["R"] = new JSONArray();

            // Previous row types are kept before rows_raw gets a fresh list, so UseLastTerrain can
            // restore them.
            last_rows_raw = rows_raw;
            rows_raw = new List<TerrainRowType>();
        }
        else
        {
            // Incremental mode rolls a new stack only when one or no pending types remain. rAmount
            // 1 makes the loop below run exactly once from r = 0, but that pass can still append a
            // whole stack plus relax rows.
            if (nextRows.Count <= 1)
            {
                rAmount = 1;
                rowsExit = true;
            }
        }


        if (rowsExit)
        {
            List<BasicRowData> filteredRows = new List<BasicRowData>();
            List<BasicRowData> priorityRows = new List<BasicRowData>();

            // The fixed tutorial opening is only written on a full generation, never when rows are
            // appended.
            bool tutorial = ((!addTerrain) && (HistoryManager.instance.tutorial));

            if (tutorial)
            {
                // BuildTutorialRows writes 23 rows straight into JSON and rows_raw, so both
                // counters move past them and the loop starts at row 23.
                BuildTutorialRows(0);
                rowGenerationIndex += 23;

                rowIndex = 23;
            }

            // r counts produced rows; the body adds stack - 1 (and any relax rows) so each
            // iteration covers a whole stack.
            for (int r = rowIndex; r < rAmount; r++)
            {
                filteredRows.Clear();
                priorityRows.Clear();

                List<RowRule> rules = new List<RowRule>();

                // The very first row of a run is checked against a FIRST rule with TERRAIN. Later
                // rows get a BEFORE rule carrying the previous row's type, which CheckRules
                // evaluates per candidate.
                if (instance.rowGenerationIndex == 0)
                {
                    rules.Add(new RowRule(RowPosition.FIRST, TerrainRowType.TERRAIN));
                }
                else if (rowGenerationIndex > 0)
                {
                    rules.Add(new RowRule(RowPosition.BEFORE, rows_raw[rows_raw.Count - 1]));
                }

                // One roll per stack: a candidate passes only if its rowPriority is at least the
                // roll, so priority 99 or more always passes and priority 0 passes only on a roll
                // of 0.
                int randomRd = randomN.Next(0, 100);

                foreach (BasicRowData b in currentWorld.rows)
                {

                    // While the tutorial flag is set, only TERRAIN candidates are considered, in
                    // incremental mode as well as full.
                    if ((HistoryManager.instance.tutorial) && (b.type != TerrainRowType.TERRAIN))
                    {
                        continue;
                    }

                    // In pack 0 with a JUMP_TRUNKS quest, roads are never offered.
                    if (HistoryManager.instance.currentPack.packID == 0)
                    {
                        if ((HistoryManager.instance.currentQuest.hQuest.questType == HistoryQuestType.JUMP_TRUNKS) && (b.type == TerrainRowType.ROAD))
                        {
                            continue;
                        }
                    }

                    // A row type becomes eligible only once rowGenerationIndex reaches its minZ.
                    if (instance.rowGenerationIndex >= b.minZ)
                    {
                        if (b.rowPriority >= randomRd)
                        {
                            // PRIORITY results go to their own list and win over every AVAILABLE
                            // candidate; any other result drops the candidate.
                            RowRuleResult result = b.CheckRules(rules);

                            if (result == RowRuleResult.AVAILABLE || result == RowRuleResult.PRIORITY)
                            {
                                if (result == RowRuleResult.PRIORITY)
                                {
                                    priorityRows.Add(b);
                                }
                                else
                                {
                                    if (b.type == TerrainRowType.TERRAIN)
                                    {
                                        // Grass is refused when the current trailing grass run
                                        // already exceeds maxStackRowsValue: with a limit of 3, a
                                        // run of 4 is refused and a run of 3 still allows it.
                                        if (((TerrainRowData)b).maxStackRowsValue < DistanceWithRowType (b.type))
                                        {
                                            continue;
                                        }
                                    }
                                    filteredRows.Add(b);
                                }
                            }
                        }
                    }
                }

                BasicRowData toAdd = null;

                // Any priority candidate wins, picked uniformly.
                if (priorityRows != null && priorityRows.Count > 0)
                {
                    toAdd = priorityRows[randomN.Next(0, priorityRows.Count)];
                }

                if (toAdd == null)
                {
                    // With no priority winner and no filtered candidate, the world's TERRAIN row
                    // is used so a row is always produced.
                    if (filteredRows == null || filteredRows.Count == 0)
                    {
                        filteredRows.Add(currentWorld.GetRowOfType(TerrainRowType.TERRAIN));
                    }
                }

                if (toAdd == null)
                {
                    //apply max distance rule

                    if (filteredRows.Count > 0)
                    {
                        // Sorting with dsm puts overdue types first, then the longest-absent ones,
                        // and the first entry is taken, so the pick among filtered rows follows
                        // the sort rather than chance.
                        filteredRows.Sort(dsm);

                        toAdd = filteredRows[0];
                    }
                    else
                    {
                        toAdd = filteredRows[randomN.Next(0, filteredRows.Count)];
                    }
                }

                List <TerrainRowType> types = new List<TerrainRowType>();

                // Stack height is minRowAmount plus a random value from 0 up to, but not
                // including, the curve's rounded value at rowGenerationIndex. With a minimum of 1
                // and a curve value of 3 the height is 1, 2 or 3, and a curve that rounds to 0
                // gives just the minimum.
                int stack = toAdd.minRowAmount + randomN.Next(0, Mathf.RoundToInt(toAdd.rowStackAmountCurve.Evaluate(rowGenerationIndex)));
                for (int a = 0; a < stack; a++)
                {
                    types.Add(toAdd.type);
                }

                // The for loop adds the last 1, so a stack can overrun rAmount: at r = 98 with
                // rAmount 100 and a stack of 4, rows 98 to 101 are made.
                r += stack - 1;
                rowGenerationIndex += stack;

                //aplicar relax rule

                if (toAdd.type != TerrainRowType.TERRAIN)
                {
                    // After a non-grass stack, there is a relaxDistancePriorityValue percent
                    // chance of padding it with relaxDistanceValue grass rows.
                    if (randomN.Next (0, 100) < toAdd.relaxDistancePriorityValue)
                    {
                        int spaces = toAdd.relaxDistanceValue;

                        for (int a = 0; a < spaces; a++)
                        {
                            types.Add (TerrainRowType.TERRAIN);
                        }

                        // The relax rows pad the stack with grass, so the counter is advanced by
                        // their number too (the loop's r++ was spent on the stack).
                        r += spaces;
                        rowGenerationIndex += spaces;
                    }
                }

                // Types are committed here so DistanceWith/WithoutRowType and the BEFORE rule see
                // them on the next iteration.
                rows_raw.AddRange(types);

                // Only incremental mode buffers them, since full mode builds JSON for every row in
                // one pass below.
                if (addTerrain)
                {
                    nextRows.AddRange(types);
                }
            }
        }



        // Full mode builds JSON for every row after the tutorial rows; totalRows is not touched
        // here.
        if (!addTerrain)
        {
            nextRows.Clear();
            AddRows (rowIndex, rows_raw);
        }
        else
        {
            // The oldest pending row sits at rows_raw.Count minus the pending count: with 120
            // types and 3 pending, row 117 is emitted. Because data["R"] then has exactly 117
            // entries, the appended JSON lands at index 117 and ReadRow reads it back from there.
            int rowIndexA = rows_raw.Count - nextRows.Count;
            nextRows.RemoveAt(0);

            AddRow (rowIndexA, rows_raw[rowIndexA]);

            ReadRow(data["R"][rowIndexA], rowIndexA);

        }
    }

    /// <summary>
    /// Builds JSON rows in index order, which AddRow needs because each row is chained to the one
    /// before it.
    /// </summary>
    public void AddRows (int startIndex, List<TerrainRowType> rows)
    {
        for (int r = startIndex; r < rows.Count; r++)
        {
            AddRow(r, rows[r]);
        }
    }

    /// <summary>
    /// Builds the JSON for rows_raw[index] and appends it to data["R"], so callers must go in
    /// ascending index with no gaps.
    /// </summary>
    public void AddRow (int index, TerrainRowType rType)
    {
        JSONNode lastRow = null;
               
        if (index > 0)
        {
            // The previous JSON row lets speeds, bridges and obstacle paths continue across rows;
            // row 0 has none.
            lastRow = RowInZ(data, index - 1);
        }

        data["R"].Add (NewRowOfType (index, rows_raw[index], lastRow));
    }

    /// <summary>
    /// Reads a row from a JSON document by position; null when the array does not yet reach z.
    /// </summary>
    public JSONNode RowInZ (JSONNode data, int z)
    {
        if (data["R"].AsArray.Count > z)
        {
            return data["R"].AsArray[z];
        }
        return null;
    }

    /// <summary>
    /// Writes "t", the type-specific payload and "m" for one row, reading rows_raw around z to look
    /// at the following row.
    /// </summary>
    public JSONNode NewRowOfType (int z, TerrainRowType rowType, JSONNode lastRow)
    {
        JSONNode newRow = new JSONClass ();
        BasicRowData rowD = currentWorld.GetRowOfType (rowType);

        newRow["t"] = new JSONData (((int)rowType).ToString());

        // With no previous row, TERRAIN is assumed, so the water, road and stampede chaining
        // branches never fire for row 0.
        TerrainRowType lastRowType = TerrainRowType.TERRAIN;

        if (lastRow != null)
        {
            lastRowType = (TerrainRowType)lastRow["t"].AsInt;
        }

        switch (rowType)
        {
            case TerrainRowType.TERRAIN:
                BuildRowObstacles(ref newRow, z, lastRow);
                break;

            case TerrainRowType.WATER:

                DynamicRowData dynData = (DynamicRowData)rowD;

                // A water row after water chains its speed off the previous one: 64% of the time
                // it flips direction (41% of those mirror the speed exactly, the rest step to a
                // neighbouring option), otherwise it keeps direction and changes magnitude. With
                // options [1, 2, 3] and a previous +2, a flip gives -3 or -1 (49% / 51%). A
                // previous speed matching no option keeps randomSpeed.
                float speedValue = dynData.randomSpeed;
                if (lastRowType == TerrainRowType.WATER)
                {
                    float lastSpeed = lastRow["s"].AsFloat;
                    if (randomN.Next (0, 100) > 35)
                    {
                        if (randomN.Next(0, 100) > 40)
                        {
                            if (Mathf.Abs(lastSpeed) == dynData.speedOptions[0])
                            {
                                speedValue = Mathf.Sign(lastSpeed) * -1f * dynData.speedOptions[1];
                            }
                            else if (Mathf.Abs(lastSpeed) == dynData.speedOptions[1])
                            {
                                if (randomN.Next(0, 100) > 50)
                                {
                                    speedValue = Mathf.Sign(lastSpeed) * -1f * dynData.speedOptions[2];
                                }
                                else
                                {
                                    speedValue = Mathf.Sign(lastSpeed) * -1f * dynData.speedOptions[0];
                                }
                            }
                            else if (Mathf.Abs(lastSpeed) == dynData.speedOptions[2])
                            {
                                speedValue = Mathf.Sign(lastSpeed) * -1f * dynData.speedOptions[1];
                            }
                        }
                        else
                        {
                            speedValue = -1f * lastSpeed;
                        }
                    }
                    else
                    {
                        // Same-direction branch: the first option moves to the second or third,
                        // the second to the third, and the third to the first or second, so the
                        // magnitude always changes.
                        if (Mathf.Abs(lastSpeed) == dynData.speedOptions[0])
                        {
                            speedValue = Mathf.Sign(lastSpeed) * dynData.speedOptions[randomN.Next (1, 3)];
                        }
                        else if (Mathf.Abs(lastSpeed) == dynData.speedOptions[1])
                        {
                            speedValue = Mathf.Sign(lastSpeed) * dynData.speedOptions[2];
                        }
                        else if (Mathf.Abs(lastSpeed) == dynData.speedOptions[2])
                        {
                            speedValue = Mathf.Sign(lastSpeed) * dynData.speedOptions[randomN.Next(0, 2)];
                        }
                    }
                }

                // Trunk layout and speed are written into newRow by PlatformManager.
                PlatformManager.instance.BuildTrunksRow(ref newRow, speedValue, dynData.loopTime);

                break;

            case TerrainRowType.ROAD:
                DynamicRowData road = (DynamicRowData)rowD;

                float speedRoadValue = road.randomSpeed;
                // Roads follow the same speed-chaining scheme as water, using the road row's own
                // speed options.
                if (lastRowType == TerrainRowType.ROAD)
                {
                    float lastSpeed = lastRow["s"].AsFloat;
                    if (randomN.Next (0, 100) > 35)
                    {
                        if (randomN.Next(0, 100) > 40)
                        {
                            if (Mathf.Abs(lastSpeed) == road.speedOptions[0])
                            {
                                speedRoadValue = Mathf.Sign(lastSpeed) * -1f * road.speedOptions[1];
                            }
                            else if (Mathf.Abs(lastSpeed) == road.speedOptions[1])
                            {
                                if (randomN.Next(0, 100) > 50)
                                {
                                    speedRoadValue = Mathf.Sign(lastSpeed) * -1f * road.speedOptions[2];
                                }
                                else
                                {
                                    speedRoadValue = Mathf.Sign(lastSpeed) * -1f * road.speedOptions[0];
                                }
                            }
                            else if (Mathf.Abs(lastSpeed) == road.speedOptions[2])
                            {
                                speedRoadValue = Mathf.Sign(lastSpeed) * -1f * road.speedOptions[1];
                            }
                        }
                        else
                        {
                            speedRoadValue = -1f * lastSpeed;
                        }
                    }
                    else
                    {
                        if (Mathf.Abs(lastSpeed) == road.speedOptions[0])
                        {
                            speedRoadValue = Mathf.Sign(lastSpeed) * road.speedOptions[randomN.Next (1, 3)];
                        }
                        else if (Mathf.Abs(lastSpeed) == road.speedOptions[1])
                        {
                            speedRoadValue = Mathf.Sign(lastSpeed) * road.speedOptions[2];
                        }
                        else if (Mathf.Abs(lastSpeed) == road.speedOptions[2])
                        {
                            speedRoadValue = Mathf.Sign(lastSpeed) * road.speedOptions[randomN.Next(0, 2)];
                        }
                    }
                }
                VehiclesManager.instance.BuildVehiclesRow(ref newRow, speedRoadValue, road.loopTime, road);
                break;

            case TerrainRowType.RAIL:
                DynamicRowData rail = (DynamicRowData)rowD;
                // Rails do not chain: each rail row takes its own random speed.
                float roadValue = rail.randomSpeed;
                VehiclesManager.instance.BuildVehiclesRow(ref newRow, roadValue, rail.loopTime, rail);

                break;

            case TerrainRowType.BRIDGE:
                
                BuildRowBridge(ref newRow, lastRow);
                break;

            case TerrainRowType.STAMPEDE:

                DynamicRowData stampede = (DynamicRowData)rowD;

                // Vehicles are only built when both the previous and the next row are stampede.
                // The first and last rows of a run, and a stampede row at the end of rows_raw, get
                // no vehicles.
                if ((lastRowType == TerrainRowType.STAMPEDE) && (z + 1) <= rows_raw.Count - 1)
                {
                    if (rows_raw[z + 1] == TerrainRowType.STAMPEDE)
                    {
                        float roadValueD = stampede.randomSpeed;
                        VehiclesManager.instance.BuildVehiclesRow(ref newRow, roadValueD, stampede.loopTime, stampede);
                    }
                }
                break;

            case TerrainRowType.ENEMIE:
                EnemieRowData enemie = (EnemieRowData)rowD;

                // Tribal worlds get 2 or 3 krakens (integer Random.Range excludes the upper
                // bound); apocalypse worlds get ovnis; other worlds leave the row with only "t"
                // and "m".
                if (instance.currentWorld.world == WorldType.TRIBAL)
                {
                    EnemiesManager.instance.BuildKrakensRow(ref newRow, Random.Range(2, 4), enemie.loopTime);
                }
                else if (instance.currentWorld.world == WorldType.APOCALIPSYS)
                {
                    EnemiesManager.instance.BuildOvnisRow(ref newRow, 2f, 4f, enemie.loopTime);
                }
                break;
        }

        // The mountain depends on the next row's type when one exists, and a random mountain of
        // this type otherwise; "m" is "-1" when none is returned.
        WorldMountainData mountain = null;
        if (z < rows_raw.Count - 1)
        {
            mountain = rowD.GetMountainForRow (rowType, rows_raw[z + 1]);
        }
        else
        {
            mountain = rowD.GetRandomMountainOfArquitecture (rowType);
        }
        newRow["m"] = new JSONData ((mountain != null) ? mountain.mountainID.ToString () : "-1");

        return newRow;
    }

    /// <summary>
    /// Writes nine blocks into "B". Each starts as WATER and is decided per column.
    /// </summary>
    public void BuildRowBridge (ref JSONNode json, JSONNode lastRow)
    {
        TerrainRowType lastRowType = TerrainRowType.TERRAIN;

        if (lastRow != null)
        {
            lastRowType = (TerrainRowType)lastRow["t"].AsInt;
        }

        // A row after a bridge row copies every block type from it, so bridge columns run straight
        // through consecutive bridge rows.
        bool continueBridge = (lastRowType == TerrainRowType.BRIDGE);

        json["B"] = new JSONArray();
        int bridgeProb = 25;
        bool bridgeCreated = false;

        // Columns 0 and 8 of a new bridge row stay WATER; only columns 1 to 7 can be rolled.
        for (int i = 0; i < 9; i++)
        {
            JSONClass newBlock = new JSONClass ();
            TerrainBlockType blockType = TerrainBlockType.WATER;

            if (continueBridge)
            {
                blockType = (TerrainBlockType)lastRow["B"][i]["t"].AsInt;
            } 
            else if (i > 0 && i < 8)
            {
                // An interior block is rolled only when its left neighbour has type code 2 and the
                // block below it in the previous row is not code 7. The roll gives code 6 with
                // bridgeProb percent chance, else code 2. Each BRIDGE result lowers bridgeProb by
                // 25 and any other raises it by 15, e.g. 25, 40, 55, then 30.
                if ((json["B"][i-1]["t"].AsInt == 2) && (lastRow["B"][i]["t"].AsInt != 7))
                {
                    blockType = (TerrainBlockType)((randomN.Next (0, 100) < bridgeProb) ? 6 : 2);

                    if (blockType != TerrainBlockType.BRIDGE)
                    {
                        bridgeProb += 15;
                    }
                    else
                    {
                        bridgeProb -= 25;
                    }
                }
            }
            newBlock["t"] = new JSONData (((int)blockType).ToString());
            // Bridge blocks get a fixed "i" of "0"; other blocks get no id.
            if (blockType == TerrainBlockType.BRIDGE)
            {
                newBlock["i"] = new JSONData ("0");
            }
            json["B"].Add (newBlock);
        }
    }

    /// <summary>
    /// Writes 23 fixed rows directly into data["R"] and rows_raw, which must already exist, so it
    /// is only called from a full GenerateTerrain.
    /// </summary>
    public void BuildTutorialRows (int startIndex)
    {
        List<List<int>> tutorialRows = new List<List<int>>();

        #region TUTORIALROWSTRUCTURE
        // Each list holds the open columns of one row: rows 0 to 4 have none, and the path runs
        // through column 4, drifts to 2 and settles on column 3 from row 11 to row 22.
        for (int a = 0; a < 23; a++)
        {
            tutorialRows.Add(new List<int>());
        }

        tutorialRows[5].Add(4);
        tutorialRows[6].Add(4);
        tutorialRows[7].Add(4);
        tutorialRows[8].Add(4);
        tutorialRows[8].Add(3);
        tutorialRows[9].Add(3);
        tutorialRows[9].Add(2);
        tutorialRows[10].Add(2);
        tutorialRows[11].Add(2);
        tutorialRows[11].Add(3);
        tutorialRows[12].Add(3);
        tutorialRows[13].Add(3);
        tutorialRows[14].Add(3);
        tutorialRows[15].Add(3);
        tutorialRows[16].Add(3);
        tutorialRows[17].Add(3);
        tutorialRows[18].Add(3);
        tutorialRows[19].Add(3);
        tutorialRows[20].Add(3);
        tutorialRows[21].Add(3);
        tutorialRows[22].Add(3);
        #endregion

        int rowIndex = 0;

        // startIndex skips leading rows; GenerateTerrain passes 0 and then starts its own loop at
        // 23.
        for (int a = startIndex; a < tutorialRows.Count; a++)
        {
            JSONNode newRow = new JSONClass();

            newRow["t"] = new JSONData (1.ToString ());
            newRow["B"] = new JSONArray();

            for (int b = 0; b < 9; b++)
            {
                JSONClass newBlock = new JSONClass ();
                TerrainBlockType blockType = TerrainBlockType.OBSTACLE;

                // Listed columns become TERRAIN and every other column an obstacle.
                if (tutorialRows[a].Contains(b))
                {
                    blockType = TerrainBlockType.TERRAIN;
                }

                newBlock["t"] = new JSONData (((int)blockType).ToString());
                // Columns 0 to 1 take LEFT obstacles, 7 to 8 RIGHT and the rest CENTER, with a
                // random id drawn per block.
                if (blockType == TerrainBlockType.OBSTACLE)
                {
                    WorldObstaclePosition obsPos = WorldObstaclePosition.NONE;
                    if (b <= 1) 
                    {
                        obsPos = WorldObstaclePosition.LEFT; 
                    } 
                    else if (b >= 7)
                    { 
                        obsPos = WorldObstaclePosition.RIGHT;
                    }
                    else
                    {
                        obsPos = WorldObstaclePosition.CENTER;
                    }

                    newBlock["i"] = new JSONData (instance.currentWorld.randomObstacle (a, obsPos).obstacleID.ToString());
                }
                else if (blockType == TerrainBlockType.DETAIL)
                {
                    newBlock["i"] = new JSONData (instance.currentWorld.randomDetail.detailID.ToString());
                }

                newRow["B"].Add(newBlock);
            }

            this.rows_raw.Add(TerrainRowType.TERRAIN);
            data["R"].Add(newRow);
            rowIndex++;
        }
    }

    /// <summary>
    /// Fills the nine blocks of a grass row with plain terrain, obstacles, details or a rare
    /// catapult. It uses the same column of the previous row and the type of the next row in
    /// rows_raw.
    /// </summary>
    public void BuildRowObstacles (ref JSONNode json, int rowIndex, JSONNode lastRow)
    {
        // Chance that a column under an obstacle is kept free; it drops by 0.2 each time it fires
        // and grows by 0.1 on every other rolled column.
        float caminoProb = 0.25f;

        json["B"] = new JSONArray();

        TerrainRowType lastRowType = TerrainRowType.TERRAIN;

        if (lastRow != null)
        {
            lastRowType = (TerrainRowType)lastRow["t"].AsInt;
        }

        bool continueBridge = (lastRowType == TerrainRowType.BRIDGE);

        // In the tutorial, rows 23 and 24, right after the fixed rows, are filled entirely with
        // obstacles.
        bool useTutorialTerrain = ((HistoryManager.instance.tutorial) && (rowIndex >= 23) && (rowIndex < 25));

        for (int i = 0; i < 9; i++)
        {
            JSONClass newBlock = new JSONClass ();
            TerrainBlockType blockType = TerrainBlockType.TERRAIN;


            TerrainBlockType lastBlock = TerrainBlockType.TERRAIN;

            if (lastRow != null)
            {
                lastBlock = (TerrainBlockType)lastRow["B"][i]["t"].AsInt;
            }

            if (useTutorialTerrain)
            {
                blockType = TerrainBlockType.OBSTACLE;
            }
            else
            {
                // Only about half of the columns are rolled at all, and rows 0 to 6 stay plain
                // terrain.
                if (randomN.NextDouble() > 0.5f && rowIndex > 6)
                { 
                    bool b = true;


                    if (i > 0)
                    {
                        // lastBlock is the previous row's block in this column. Column 0 never
                        // takes this branch, so it is never kept free this way.
                        if ((lastBlock == TerrainBlockType.OBSTACLE) && (randomN.NextDouble() < caminoProb))
                        {
                            b = false;
                            caminoProb -= 0.2f;
                        }
                        else
                        {
                            caminoProb += 0.1f;
                        }
                    }

                    // A column directly after a catapult stays plain terrain.
                    if (lastBlock != TerrainBlockType.CATAPULT)
                    {
                        // An obstacle needs a 25% roll, a column not kept free, no bridge just
                        // before, and a next row that exists and is not a bridge. The last row in
                        // rows_raw therefore never gets obstacles.
                        if (b && randomN.NextDouble() > 0.75f && lastBlock != TerrainBlockType.BRIDGE && rowIndex < rows_raw.Count - 1 && rows_raw[rowIndex + 1] != TerrainRowType.BRIDGE)
                        {
                            blockType = TerrainBlockType.OBSTACLE;
                        }
                        else if (randomN.NextDouble() > 0.75)
                        {
                            blockType = TerrainBlockType.DETAIL;
                        }
                        else if ((rowIndex - lastCatapultRow) > 50 && rowIndex < rows_raw.Count - 1 && rowIndex > 20 && rows_raw[rowIndex + 1] == TerrainRowType.TERRAIN && randomN.NextDouble() < 0.005f)
                        {
                            lastCatapultRow = rowIndex;
                            blockType = TerrainBlockType.CATAPULT;
                        }
                    }
                }
            }
            newBlock["t"] = new JSONData (((int)blockType).ToString());

            // Column ranges pick the obstacle position the same way as the tutorial rows: 0 to 1
            // LEFT, 7 to 8 RIGHT, the rest CENTER.
            if (blockType == TerrainBlockType.OBSTACLE)
            {
                WorldObstaclePosition obsPos = WorldObstaclePosition.NONE;
                if (i <= 1) 
                {
                    obsPos = WorldObstaclePosition.LEFT; 
                }
                else if (i >= 7) 
                {
                    obsPos = WorldObstaclePosition.RIGHT; 
                }
                else
                {
                    obsPos = WorldObstaclePosition.CENTER;
                }

                newBlock["i"] = new JSONData (instance.currentWorld.randomObstacle (rowIndex, obsPos).obstacleID.ToString());
            }
            else if (blockType == TerrainBlockType.DETAIL)
            {
                newBlock["i"] = new JSONData (instance.currentWorld.randomDetail.detailID.ToString());
            }

            json["B"].Add (newBlock);
        }
    }

    /// <summary>
    /// Rebuilds totalRows from a JSON string; currentRows, rows_raw and data are left as they are.
    /// </summary>
    public void ReadTerrain (string data)
    {
        totalRows.Clear();

        JSONNode jsonD = JSON.Parse(data);
        int row = 0;

        // Sets the world, particles and lighting before any row is built, since row builders read
        // currentWorld.
        WorldType readWorld = (WorldType)int.Parse((string)jsonD["W"]);
        SetWorld(readWorld);

        foreach (JSONNode r in jsonD["R"].AsArray)
        {
            ReadRow(r, row);
            row++;
        }
    }

    /// <summary>
    /// Turns one JSON row into a BasicRow and appends it to totalRows. The manager for each row
    /// type builds the row, and rowIndex becomes its z.
    /// </summary>
    public void ReadRow (JSONNode row, int rowIndex)
    {
        TerrainRowType rowType = (TerrainRowType)row["t"].AsInt;

        BasicRow addedRow = null;

        switch (rowType)
        {
            case TerrainRowType.WATER:
                totalRows.Add(PlatformManager.instance.GetTrunksRow(row, rowIndex));
                break;

            case TerrainRowType.ROAD:
                totalRows.Add(VehiclesManager.instance.GetRoadRow(row, rowIndex));
                break;

            case TerrainRowType.TERRAIN:
                totalRows.Add(CreateTerrainRow(row, rowIndex));
                break;

            case TerrainRowType.BRIDGE:
                totalRows.Add(CreateBridgeRow(row, rowIndex));
                break;

            case TerrainRowType.RAIL:
                totalRows.Add(VehiclesManager.instance.GetRailRow(row, rowIndex));
                break;

            case TerrainRowType.STAMPEDE:
                totalRows.Add(VehiclesManager.instance.GetStampedeRow(row, rowIndex));
                break;

            // Enemy rows produce a row only in tribal or apocalypse worlds; in any other world
            // nothing is appended.
            case TerrainRowType.ENEMIE:
                if (currentWorld.world == WorldType.TRIBAL)
                {
                    totalRows.Add(EnemiesManager.instance.GetKrakenRow(row, rowIndex));
                }
                if (currentWorld.world == WorldType.APOCALIPSYS)
                {
                    totalRows.Add(EnemiesManager.instance.GetOvnisRow(row, rowIndex));
                }
                break;
        }
    }


    /// <summary>
    /// Each block gets x equal to its position in "B" and z equal to the row, so the nine columns
    /// sit at x 0 to 8.
    /// </summary>
    public BasicRow CreateTerrainRow(JSONNode data, int row)
    {

        int mID = data["m"].AsInt;
        int currentBlock = 0;

        List<BlockInfo> blocks = new List<BlockInfo>();

        foreach (JSONNode block in data["B"].AsArray)
        {
            TerrainBlockType bType = (TerrainBlockType)(block["t"].AsInt);
            Vector3 pos = new Vector3(currentBlock, 0, row);
            // Only obstacles and details carry a prefab id; all other blocks get -1.
            BlockInfo bInfo = new BlockInfo(bType, currentBlock, pos, ((bType == TerrainBlockType.OBSTACLE) || (bType == TerrainBlockType.DETAIL)) ? block["i"].AsInt : -1);

            blocks.Add(bInfo);

            currentBlock++;
        }

        return new TerrainRow(row, blocks, mID);
    }

    /// <summary>
    /// Same layout as CreateTerrainRow, but every block id is -1, so a bridge block's "i" is not
    /// read.
    /// </summary>
    public BasicRow CreateBridgeRow(JSONNode data, int row)
    {
        int mID = data["m"].AsInt;
        int currentBlock = 0;

        List<BlockInfo> blocks = new List<BlockInfo>();

        foreach (JSONNode block in data["B"].AsArray)
        {
            TerrainBlockType bType = (TerrainBlockType)(block["t"].AsInt);
            Vector3 pos = new Vector3(currentBlock, 0, row);
            BlockInfo bInfo = new BlockInfo(bType, currentBlock, pos, -1);

            blocks.Add(bInfo);
            currentBlock++;
        }

        return new BridgeRow(row, blocks, mID);
    }

    /// <summary>
    /// Spawns a pooled grass cube at the block's position and returns its Block component.
    /// </summary>
    public Block CreateNewBlock (BlockInfo b)
    {
        Block newBlock = FenberioPool.instance.Spawn(PoolItemType.GRASS_CUBE, b.pos, Quaternion.identity).GetComponent<Block>();

        return newBlock;
    }

    /// <summary>
    /// Runs on Unity's coroutine system, so ClearTerrain's StopAllCoroutines ends it.
    /// </summary>
    public IEnumerator MoveTerrainAutomatic ()
    {
        while (true)
        {
            yield return new WaitForSeconds (movementRate);
            MoveTerrain ();
        }
    }

    /// <summary>
    /// Advances the window by one row: release the oldest, extend the buffer if needed, load and
    /// initialise the next z, then update mountains and water.
    /// </summary>
    public void MoveTerrain ()
    {
        // The row is released before it leaves the list.
        currentRows[0].OnRemoveRow();
        currentRows.RemoveAt(0);
        zPosition++;

        // Keeps at least one generated row beyond the newest visible one: with 100 rows, reaching
        // zPosition 99 (above 98) generates row 100.
        if (zPosition > totalRows.Count - 2)
        {
            GenerateTerrain (1, -1, true);
        }

        currentRows.Add(RowInZ (zPosition));

        currentRows[currentRows.Count - 1].InitializeRow();
        
        OnMoveTerrain();
    }

    /// <summary>
    /// Selects world data by type; particle effects are switched to match and lighting is applied.
    /// </summary>
    public void SetWorld (WorldType newWorld)
    {
        currentWorld = worlds.Find(w => w.world == newWorld);

        // An unknown world type falls back to the first configured world.
        if (currentWorld == null)
        {
            currentWorld = worlds[0];
        }

        if (currentWorld.world == WorldType.SNOW_MOUNTAIN)
        {
            snowFlakes.SetActive(true);
            snowFlakes.GetComponent<ParticleSystem>().Play();
        }
        else
        {
            snowFlakes.SetActive(false);
        }

        if (currentWorld.world == WorldType.CANDY)
        {
            cookiesFlakes.SetActive(true);
            cookiesFlakes.GetComponent<ParticleSystem>().Play();
        }
        else
        {
            cookiesFlakes.SetActive(false);
        }

        UpdateLighting();
    }

    /// <summary>
    /// Day or night comes from the market selection's light type, even when the world itself came
    /// from a skin challenge or saved terrain.
    /// </summary>
    public void UpdateLighting ()
    {
        WeatherController.weatherTypes timeLighting = MarketController.instance.currentSelection.currentInfo.lightType;
        // "both" is resolved by a 50/50 UnityEngine.Random roll each time this runs.
        if (timeLighting == WeatherController.weatherTypes.both)
        {
            if (Random.value < 0.5f)
            {
                timeLighting = WeatherController.weatherTypes.day;
            }
            else
            {
                timeLighting = WeatherController.weatherTypes.night;
            }
        }

        if (timeLighting == WeatherController.weatherTypes.night)
        {
            currentWorld.EnableNight();
        }
        else
        {
            currentWorld.EnableDay();
        }
    }

    /// <summary>
    /// MEC coroutine started by OnStartTerrain; it loads the initial window, places water and
    /// mountains once, then loops once per frame until killed.
    /// </summary>
    public IEnumerator<float> UpdateTerrain ()
    {
        // Loads rows 0 to range inclusive, so totalRows must hold at least range + 1 rows.
        for (int a = 0; a <= range; a++)
        {
            currentRows.Add(totalRows[a]);
            totalRows[a].InitializeRow();
        }

        // The world's side water comes from the waters entry matching the world.
        if (currentWorld.hasSideWater)
        {
            WaterByTerrain waterTerrain = waters.Find (w => w.world == currentWorld.world);
            if (waterTerrain == null)
            {
                Debug.LogError ("The terrain does not have WATER config");
            }
            currentWater = waterTerrain.water;
            // The water starts at z 10 at the world's water height; OnMoveTerrain then moves it
            // forward one unit per row.
            int whIndex = 10;

            currentWater.transform.position = new Vector3 (currentWater.transform.position.x, currentWorld.waterHeight, (float)whIndex);
            currentWater.SetActive(true);
        }

        InitMountains ();

        // Particles follow the player each frame at 8 units above.
        while (true)
        {
            if (currentWorld.world == WorldType.SNOW_MOUNTAIN)
            {
                snowFlakes.transform.position = PlayersManager.instance.player.transform.position + Vector3.up * 8f;
            }
            if (currentWorld.world == WorldType.CANDY)
            {
                cookiesFlakes.transform.position = PlayersManager.instance.player.transform.position + Vector3.up * 8f;
            }

            // Dynamic rows are ticked and the camera check runs only while Playing or Finished;
            // terrain and bridge rows have no per-frame update here.
            if (GameController.instance.gState == GameController.GameState.Playing || GameController.instance.gState == GameController.GameState.Finished)
            {
                foreach (BasicRow row in currentRows)
                {
                    if (row.type == TerrainRowType.WATER)
                    {
                        ((TrunksRow)row).controller.MyUpdate();
                    }

                    if (row.type == TerrainRowType.ROAD)
                    {
                        ((RoadRow)row).controller.MyUpdate();
                    }

                    if (row.type == TerrainRowType.ENEMIE)
                    {
                        if (currentWorld.world == WorldType.TRIBAL)
                        {
                            ((KrakenGenerator)((EnemieRow)row).controller).MyUpdate();
                        }
                        else if (currentWorld.world == WorldType.APOCALIPSYS)
                        {
                            ((OvnisGenerator)((EnemieRow)row).controller).MyUpdate();
                        }
                    }

                    if (row.type == TerrainRowType.RAIL)
                    {
                        ((RailRow)row).controller.MyUpdate();
                    }

                    if (row.type == TerrainRowType.STAMPEDE)
                    {
                        ((StampedeRow)row).controller.MyUpdate();
                    }
                }

                CheckMoveTerrainByCamera();
            }

            yield return Timing.WaitForOneFrame;
        }

    }

    /// <summary>
    /// Moves once per whole unit the rounded camera z has gained since the last move: from 10 to
    /// 12.4 (rounds to 12) gives two moves.
    /// </summary>
    public void CheckMoveTerrainByCamera ()
    {
        int camDif = Mathf.RoundToInt(Camera.main.transform.position.z) - lastCamZ;

        // When the camera has not moved forward, lastCamZ keeps its old value, so a camera that
        // moves back must pass it again before rows move.
        if (Mathf.RoundToInt((float)camDif) > 0)
        {
            for (int a = 0; a < Mathf.RoundToInt((float)camDif); a ++)
            {
                MoveTerrain();
            }
            lastCamZ = Mathf.RoundToInt(Camera.main.transform.position.z);
        }
    }

    /// <summary>
    /// Recycles mountains behind the window, moves the side water, and places new mountains for the
    /// second-newest visible row when mountainGenerationZ has not passed it.
    /// </summary>
    public void OnMoveTerrain ()
    {
        // Mountains are recycled once their z falls below the oldest visible z minus one minus
        // mountainRemoveDistance: with oldest z 20 and distance 3, anything below 16.
        int rLen = currentRows[0].zPosition - 1;
        int rdLen = 3;
        rdLen = currentWorld.mountainRemoveDistance;

        for (int a = currentMountains.Count - 1; a >= 0; a--)
        {
            if (currentMountains[a].transform.position.z < rLen - rdLen)
            {
                currentMountains[a].Recycle();
                currentMountains.RemoveAt(a);
            }
        }

        // Moves the water in step with the one-row advance.
        if (currentWorld.hasSideWater)
        {
            currentWater.transform.position += Vector3.forward;
        }

        // The second-newest row is used so GROUP can look up to two rows ahead; RowInZ(z + 2)
        // relies on MoveTerrain keeping a generated row beyond zPosition.
        if (mountainGenerationZ > currentRows[currentRows.Count - 2].zPosition)
        {
            return;
        }

        BasicRow row = currentRows[currentRows.Count - 2];

        BasicRowData rowData = currentWorld.GetRowOfType(row.type);

        WorldMountainData mountainD = null;
        // CLASSIC uses the mountain id stored in the row's "m", places it on the row's own z and
        // advances by one row whether or not a mountain was found.
        if (instance.currentWorld.mountainType == MountainType.CLASSIC)
        {
            mountainD = rowData.mountains.Find(m => m.mountainID == row.mountainID);
            if (mountainD != null)
            {
                if ((mountainD.mountainSide & WorldMountainSide.LEFT) == WorldMountainSide.LEFT)
                {
                    Transform m = PoolManager.Spawn(mountainD.leftMountainName).trans;
                    WorldMountain world = m.GetComponent<WorldMountain>();
                    // With mesh variants, each spawned mountain gets a random mesh from the list.
                    if (mountainD.hasMeshVariants) world.GetComponent<MeshFilter>().sharedMesh = mountainD.meshes[randomN.Next (0, mountainD.meshes.Count)];
                    if (mountainD.leftAngle > 0f)
                    {
                        m.eulerAngles = new Vector3 (m.eulerAngles.x, mountainD.leftAngle, m.eulerAngles.z);
                    }
                    world.InitMountain (row.zPosition, row.type);
                    currentMountains.Add(world);
                    // Blocks sit at x 0 to 8, so -0.5 and 8.5 put mountains on the outer edges,
                    // shifted by the configured offset.
                    m.transform.position = new Vector3 (-0.5f, 0f, (float)row.zPosition) + mountainD.leftOffset;
                }

                if ((mountainD.mountainSide & WorldMountainSide.RIGHT) == WorldMountainSide.RIGHT)
                {
                    Transform m = PoolManager.Spawn(mountainD.rightMountainName).trans;
                    WorldMountain world = m.GetComponent<WorldMountain>();
                    if (mountainD.hasMeshVariants) world.GetComponent<MeshFilter>().sharedMesh = mountainD.meshes[randomN.Next (0, mountainD.meshes.Count)];
                    if (mountainD.rightAngle > 0f)
                    {
                        m.eulerAngles = new Vector3 (m.eulerAngles.x, mountainD.rightAngle, m.eulerAngles.z);
                    }
                    world.InitMountain (row.zPosition, row.type);
                    currentMountains.Add(world);
                    m.transform.position = new Vector3 (8.5f, 0f, (float)row.zPosition) + mountainD.rightOffset;
                }
            }

            mountainGenerationZ++;
        }
        else if (instance.currentWorld.mountainType == MountainType.GROUP)
        {
            // GROUP merges up to three consecutive rows of the same type into one mountain,
            // growing size only while a mountain of the next size exists for that type.
            bool mount = rowData.mountains.Exists (m => m.arquitecture == row.type);

            int size = 1;

            if (mount)
            {
                if (rowData.mountains.Exists (m => m.arquitecture == row.type && m.size >= size + 1))
                {
                    // Looks at z + 1 and z + 2 only, so size is at most 3 here.
                    for (int a = row.zPosition + 1; a < row.zPosition + 3; a++ )
                    {
                        BasicRow nextRow = RowInZ (a);

                        if (nextRow.type == row.type)
                        {
                            size ++;
                        }
                        else
                        {
                            break;
                        }

                        if (!rowData.mountains.Exists (m => m.arquitecture == row.type && m.size >= size + 1))
                        {
                            break;
                        }
                    }
                }

                // Needs a mountain of exactly the final size to exist for this type.
                mountainD = rowData.mountains.Find(m => m.arquitecture == row.type && m.size == size);

                if ((mountainD.mountainSide & WorldMountainSide.LEFT) == WorldMountainSide.LEFT)
                {
                    Transform m = PoolManager.Spawn(mountainD.leftMountainName).trans;
                    WorldMountain world = m.GetComponent<WorldMountain>();
                    if (mountainD.hasMeshVariants) world.GetComponent<MeshFilter>().sharedMesh = mountainD.meshes[randomN.Next (0, mountainD.meshes.Count)];
                    world.InitMountain (row.zPosition, row.type);
                    if (mountainD.leftAngle > 0f)
                    {
                        m.eulerAngles = new Vector3 (m.eulerAngles.x, mountainD.leftAngle, m.eulerAngles.z);
                    }
                    currentMountains.Add(world);
                    // Centre z is z - 1 + (size + 1) / 2: size 1 gives z, 2 gives z + 0.5 and 3
                    // gives z + 1, so the mountain spans the merged rows.
                    m.transform.position = new Vector3 (-0.5f, 0f, (float)(row.zPosition - 1) + (((float)size + 1f)/2f)) + mountainD.leftOffset;
                }

                if ((mountainD.mountainSide & WorldMountainSide.RIGHT) == WorldMountainSide.RIGHT)
                {
                    Transform m = PoolManager.Spawn(mountainD.rightMountainName).trans;
                    WorldMountain world = m.GetComponent<WorldMountain>();
                    world.InitMountain (row.zPosition, row.type);
                    if (mountainD.hasMeshVariants) world.GetComponent<MeshFilter>().sharedMesh = mountainD.meshes[randomN.Next (0, mountainD.meshes.Count)];
                    if (mountainD.rightAngle > 0f)
                    {
                        m.eulerAngles = new Vector3 (m.eulerAngles.x, mountainD.rightAngle, m.eulerAngles.z);
                    }
                    currentMountains.Add(world);
                    m.transform.position = new Vector3 (8.5f, 0f, (float)(row.zPosition - 1) + (((float)size + 1f)/2f)) + mountainD.rightOffset;
                }
            }

            mountainGenerationZ += size;
        }
        else if (instance.currentWorld.mountainType == MountainType.CUSTOM)
        {
            // CUSTOM takes the first mountain whose architecture matches the row type and sizes it
            // with its float size.
            mountainD = rowData.mountains.Find(m => m.arquitecture == row.type);

            float size = 1f;
            if (mountainD != null)
            {
                size = mountainD.size;


                if ((mountainD.mountainSide & WorldMountainSide.LEFT) == WorldMountainSide.LEFT)
                {
                    Transform m = PoolManager.Spawn(mountainD.leftMountainName).trans;
                    WorldMountain world = m.GetComponent<WorldMountain>();
                    if (mountainD.hasMeshVariants) world.GetComponent<MeshFilter>().sharedMesh = mountainD.meshes[randomN.Next (0, mountainD.meshes.Count)];
                    world.InitMountain (row.zPosition, row.type);
                    if (mountainD.leftAngle > 0f)
                    {
                        m.eulerAngles = new Vector3 (m.eulerAngles.x, mountainD.leftAngle, m.eulerAngles.z);
                    }
                    currentMountains.Add(world);
                    m.transform.position = new Vector3 (-0.5f, 0f, (float)(row.zPosition - 1) + ((size + 1f)/2f)) + mountainD.leftOffset;
                }

                if ((mountainD.mountainSide & WorldMountainSide.RIGHT) == WorldMountainSide.RIGHT)
                {
                    Transform m = PoolManager.Spawn(mountainD.rightMountainName).trans;
                    WorldMountain world = m.GetComponent<WorldMountain>();
                    if (mountainD.hasMeshVariants) world.GetComponent<MeshFilter>().sharedMesh = mountainD.meshes[randomN.Next (0, mountainD.meshes.Count)];
                    world.InitMountain (row.zPosition, row.type);
                    if (mountainD.rightAngle > 0f)
                    {
                        m.eulerAngles = new Vector3 (m.eulerAngles.x, mountainD.rightAngle, m.eulerAngles.z);
                    }
                    currentMountains.Add(world);
                    m.transform.position = new Vector3 (8.5f, 0f, (float)(row.zPosition - 1) + ((size + 1f)/2f)) + mountainD.rightOffset;
                }

                // The next mountain may only start after this one's size plus the world's random
                // gap; without a mountain the advance is 1.
                size += currentWorld.randomDistanceBetweenMountains;
            }

            mountainGenerationZ += size;
        }
    }

    /// <summary>
    /// Places the first mountains over the whole initial window with the same three strategies as
    /// OnMoveTerrain, starting from the mountainGenerationZ that a full GenerateTerrain reset to 0.
    /// </summary>
    public void InitMountains ()
    {
        for (int i = 0; i < currentRows.Count; i++)
        {
            BasicRow row = currentRows[i];

            BasicRowData rowData = currentWorld.GetRowOfType(row.type);

            WorldMountainData mountainD = null;

            // CLASSIC places every row's mountain and advances one row per row, so
            // mountainGenerationZ ends just past the window.
            if (instance.currentWorld.mountainType == MountainType.CLASSIC)
            {
                mountainD = rowData.mountains.Find(m => m.mountainID == row.mountainID);
                if (mountainD != null)
                {
                    if ((mountainD.mountainSide & WorldMountainSide.LEFT) == WorldMountainSide.LEFT)
                    {
                        Transform m = PoolManager.Spawn(mountainD.leftMountainName).trans;
                        WorldMountain world = m.GetComponent<WorldMountain>();
                        if (mountainD.hasMeshVariants) world.GetComponent<MeshFilter>().sharedMesh = mountainD.meshes[randomN.Next (0, mountainD.meshes.Count)];
                        if (mountainD.leftAngle > 0f)
                        {
                            m.eulerAngles = new Vector3 (m.eulerAngles.x, mountainD.leftAngle, m.eulerAngles.z);
                        }
                        world.InitMountain (row.zPosition, row.type);
                        currentMountains.Add(world);
                        m.transform.position = new Vector3 (-0.5f, 0f, (float)row.zPosition) + mountainD.leftOffset;
                    }

                    if ((mountainD.mountainSide & WorldMountainSide.RIGHT) == WorldMountainSide.RIGHT)
                    {
                        Transform m = PoolManager.Spawn(mountainD.rightMountainName).trans;
                        WorldMountain world = m.GetComponent<WorldMountain>();
                        if (mountainD.hasMeshVariants) world.GetComponent<MeshFilter>().sharedMesh = mountainD.meshes[randomN.Next (0, mountainD.meshes.Count)];
                        if (mountainD.rightAngle > 0f)
                        {
                            m.eulerAngles = new Vector3 (m.eulerAngles.x, mountainD.rightAngle, m.eulerAngles.z);
                        }
                        world.InitMountain (row.zPosition, row.type);
                        currentMountains.Add(world);
                        m.transform.position = new Vector3 (8.5f, 0f, (float)row.zPosition) + mountainD.rightOffset;
                    }
                }

                mountainGenerationZ++;
            }
            else if (instance.currentWorld.mountainType == MountainType.GROUP)
            {
                // GROUP here merges runs up to the end of the window instead of two rows ahead,
                // and advances i past the merged rows so none gets a second mountain.
                bool mount = rowData.mountains.Exists (m => m.arquitecture == row.type);

                int size = 1;

                if (mount)
                {
                    if (rowData.mountains.Exists (m => m.arquitecture == row.type && m.size >= size + 1))
                    {
                        // Merging stops at a type change or when no mountain of the next size
                        // exists.
                        for (int a = i + 1; a < currentRows.Count; a++)
                        {
                            BasicRow nextRow = currentRows [a];

                            if (nextRow.type == row.type)
                            {
                                size ++;
                                i ++;
                            }
                            else
                            {
                                break;
                            }

                            if (!rowData.mountains.Exists (m => m.arquitecture == row.type && m.size >= size + 1))
                            {
                                break;
                            }
                        }
                    }

                    mountainD = rowData.mountains.Find(m => m.arquitecture == row.type && m.size == size);

                    if ((mountainD.mountainSide & WorldMountainSide.LEFT) == WorldMountainSide.LEFT)
                    {
                        Transform m = PoolManager.Spawn(mountainD.leftMountainName).trans;
                        WorldMountain world = m.GetComponent<WorldMountain>();
                        if (mountainD.hasMeshVariants) world.GetComponent<MeshFilter>().sharedMesh = mountainD.meshes[randomN.Next (0, mountainD.meshes.Count)];
                        world.InitMountain (row.zPosition, row.type);
                        if (mountainD.leftAngle > 0f)
                        {
                            m.eulerAngles = new Vector3 (m.eulerAngles.x, mountainD.leftAngle, m.eulerAngles.z);
                        }
                        currentMountains.Add(world);
                        m.transform.position = new Vector3 (-0.5f, 0f, (float)(row.zPosition - 1) + (((float)size + 1f)/2f)) + mountainD.leftOffset;
                    }

                    if ((mountainD.mountainSide & WorldMountainSide.RIGHT) == WorldMountainSide.RIGHT)
                    {
                        Transform m = PoolManager.Spawn(mountainD.rightMountainName).trans;
                        WorldMountain world = m.GetComponent<WorldMountain>();
                        if (mountainD.hasMeshVariants) world.GetComponent<MeshFilter>().sharedMesh = mountainD.meshes[randomN.Next (0, mountainD.meshes.Count)];
                        world.InitMountain (row.zPosition, row.type);
                        if (mountainD.rightAngle > 0f)
                        {
                            m.eulerAngles = new Vector3 (m.eulerAngles.x, mountainD.rightAngle, m.eulerAngles.z);
                        }
                        currentMountains.Add(world);
                        m.transform.position = new Vector3 (8.5f, 0f, (float)(row.zPosition - 1) + (((float)size + 1f)/2f)) + mountainD.rightOffset;
                    }
                }

                mountainGenerationZ += size;
            }
            else if (instance.currentWorld.mountainType == MountainType.CUSTOM)
            {
                // CUSTOM skips rows already covered by the previous mountain and its gap.
                if (mountainGenerationZ > row.zPosition)
                {
                    continue;
                }
                mountainD = rowData.mountains.Find(m => m.arquitecture == row.type);

                float size = 1f;
                if (mountainD != null)
                {
                    size = mountainD.size;


                    if ((mountainD.mountainSide & WorldMountainSide.LEFT) == WorldMountainSide.LEFT)
                    {
                        Transform m = PoolManager.Spawn(mountainD.leftMountainName).trans;
                        WorldMountain world = m.GetComponent<WorldMountain>();
                        if (mountainD.hasMeshVariants) world.GetComponent<MeshFilter>().sharedMesh = mountainD.meshes[randomN.Next (0, mountainD.meshes.Count)];
                        world.InitMountain (row.zPosition, row.type);
                        if (mountainD.leftAngle > 0f)
                        {
                            m.eulerAngles = new Vector3 (m.eulerAngles.x, mountainD.leftAngle, m.eulerAngles.z);
                        }
                        currentMountains.Add(world);
                        m.transform.position = new Vector3 (-0.5f, 0f, (float)(row.zPosition - 1) + ((size + 1f)/2f)) + mountainD.leftOffset;
                    }

                    if ((mountainD.mountainSide & WorldMountainSide.RIGHT) == WorldMountainSide.RIGHT)
                    {
                        Transform m = PoolManager.Spawn(mountainD.rightMountainName).trans;
                        WorldMountain world = m.GetComponent<WorldMountain>();
                        if (mountainD.hasMeshVariants) world.GetComponent<MeshFilter>().sharedMesh = mountainD.meshes[randomN.Next (0, mountainD.meshes.Count)];
                        world.InitMountain (row.zPosition, row.type);
                        if (mountainD.rightAngle > 0f)
                        {
                            m.eulerAngles = new Vector3 (m.eulerAngles.x, mountainD.rightAngle, m.eulerAngles.z);
                        }
                        currentMountains.Add(world);
                        m.transform.position = new Vector3 (8.5f, 0f, (float)(row.zPosition - 1) + ((size + 1f)/2f)) + mountainD.rightOffset;
                    }

                    size += currentWorld.randomDistanceBetweenMountains;
                }

                mountainGenerationZ += size;
            }
        }
    }

    /// <summary>
    /// Tears down a running level: stops both coroutine systems, releases visible rows and
    /// mountains, empties the row lists and hides the water. totalRows is left for ReadTerrain to
    /// clear.
    /// </summary>
    public void ClearTerrain ()
    {
        // Both loops are stopped first so neither runs against rows while they are being released.
        StopAllCoroutines();
        Timing.KillCoroutines(updateTerrainRoutine);

        // Only visible rows are released; rows already dropped by MoveTerrain were released when
        // they left the window.
        foreach (BasicRow b in currentRows)
        {
            b.OnRemoveRow();
        }

        for (int a = currentMountains.Count - 1; a >= 0; a--)
        {
            currentMountains[a].Recycle();
        }

        // Clears both type lists, so a later UseLastTerrain has nothing to restore.
        rows_raw.Clear();
        last_rows_raw.Clear();
        currentMountains.Clear();
        currentRows.Clear();

        if (currentWater != null)
        {
            currentWater.SetActive(false);
        }
    }

    /// <summary>
    /// Sort comparer for candidate rows: a type is overdue when the rows since its last appearance
    /// reach its maxDistanceWithoutAppear. For ROAD with a limit of 10 absent for 12 and WATER with
    /// a limit of 8 absent for 5, ROAD sorts first.
    /// </summary>
    int dsm(BasicRowData x, BasicRowData y)
    {
        bool xMax = x.maxDistanceWithoutAppear <= DistanceWithoutRowType(x.type);
        bool yMax = y.maxDistanceWithoutAppear <= DistanceWithoutRowType(y.type);

        if (xMax && !yMax)
        {
            return -1;
        }
        else if (!xMax && yMax)
        {
            return 1;
        }

        // When both or neither are overdue, the one absent longer sorts first; equal distances
        // return 1.
        return (DistanceWithoutRowType(x.type) > DistanceWithoutRowType(y.type) ? -1 : 1);
    }
}
