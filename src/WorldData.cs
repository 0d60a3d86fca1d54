/*
 * Per-world configuration asset holding materials, light colours, water settings, row and floor
 * definitions, obstacle, detail and mountain pools, and spawn-chance curves. Generators ask it for
 * row data by type, for floor meshes by row type and position, and for random obstacles, details
 * and mountains, all drawn from one System.Random owned by the asset. The create* properties roll
 * a percentage against a curve sampled at the terrain's current row generation index. EnableDay
 * and EnableNight copy the matching colours to the weather lights and to the transparent details
 * material.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;

public class WorldData : ScriptableObject {

	// Worlds of the game.
	public WorldType world;

	// Noise applied to the platforms.
	public string platform_noise = "trunk_noise";

	[Header("Music")]
	public AudioClip backgroundMusic;
	
    // Platform items
    private System.Random random = new System.Random();
    public string platformName = "trunk";

    [Header("Graphics")]
    public Material diffuse_material;
    public Material diffuse_trans_material;
	public Material riverMaterial;

    [Header("Ilumination Day")]
    public Color sideColorLight_day;
    public Color frontColorLight_day;
    public Color detailsColor_day;

    [Header("Ilumination Night")]
    public Color sideColorLight_night;
    public Color frontColorLight_night;
    public Color detailsColor_night;

    [Header("Pick-Ups")] 
    public Sprite pickupSprite;
    public Sprite medalSprite;
    public string pickUpName;


    [Header("Water Config")]
    public bool hasSideWater;
    public float waterHeight;
    public float riverXPosition;
    public Gradient waterSideParticlesColors;
    public Color smallwaterSideParticlesStartColor;
    public Color smallwaterSideParticlesEndColor;

    [Header("Rows")]
    public List<BasicRowData> rows;
    public List<WorldBlockData> blocks;

    [Header("Propiedades obstáculos")]
    public List<WorldObstacleData> obstacles;

    [Header("Propiedades detalles")]
    public List<WorldDetailData> details;

    [Header("Propiedades de montañas")]
    public float minDistanceBetweenMountains;
    public float maxDistanceBetweenMountains;

    public List<WorldObstacleData> mountainObstacles;

    [Header("Tipo de montaña (simples, se agrupan, custom")] 
    public MountainType mountainType;

    public int mountainRemoveDistance = 1;

    [Header("Creepers")]
    public AnimationCurve creepersCurve;

    [Header("Diamonds")]
    public AnimationCurve diamondsCurve;

    [Header("Quest pickup")]
    public AnimationCurve questPickUpCurve;

    public string iOS_leaderboardID;
    public string android_leaderboardID;

    /// <summary>
    /// Returns the first row of that type, or null; callers cast the result to the specific row
    /// data class.
    /// </summary>
    public BasicRowData GetRowOfType(TerrainRowType trt){
        return rows.Find(r => r.type == trt);
    }

    public WorldFloorData terrain_mesh
    {
        get
        {
            return FloorOfType(TerrainRowType.TERRAIN);
        }
    }

    public WorldFloorData road_mesh
    {
        get
        {
            return FloorOfType(TerrainRowType.ROAD);
        }
    }

    public WorldFloorData rail_mesh
    {
        get
        {
            return FloorOfType(TerrainRowType.RAIL);
        }
    }

    /// <summary>
    /// Returns the floor for type at pos. When the world has no block of that type it uses the
    /// TERRAIN block's floor at pos, and inside a block a missing position falls back to that
    /// block's center.
    /// </summary>
    public WorldFloorData FloorOfType(TerrainRowType type, FloorBlockPosition pos = FloorBlockPosition.CENTER)
    {
        // This value is always replaced before returning, but the lookup still throws if there is
        // no TERRAIN block.
        WorldFloorData wfd = blocks.Find(wb => wb.rowType == TerrainRowType.TERRAIN).center;

        if (blocks.Exists(wb => wb.rowType == type))
        {
            wfd = blocks.Find(w => w.rowType == type).FloorOfPosition(pos);
        }
        else
        {
            return blocks.Find(w => w.rowType == TerrainRowType.TERRAIN).FloorOfPosition(pos);
        }

        return wfd;
    }

	// Get an obstacle with regards to weight. 
    public WorldObstacleData randomObstacle(int row, WorldObstaclePosition pos)
    {
        // The drawn priority narrows the pool only when more than one obstacle is available and at
        // least one of them has that priority.
        WorldObstaclePriority priorityResult = MathUtilities.GetObstaclePriority();

        // Get the list with available obstacles
        List<WorldObstacleData> availables = obstacles.FindAll(wo => wo.IsAvailable(row, pos));

        if (availables != null && availables.Count > 1 && availables.Exists(wo => wo.priority == priorityResult))
        {
            availables = availables.FindAll(wo => wo.priority == priorityResult);
        }

        // If nothing is available for this row and position, any NORMAL obstacle is used instead;
        // with no NORMAL obstacles, Next(0, 0) returns 0 and the indexing throws.
        if (availables == null || availables.Count == 0)
        {
            availables = obstacles.FindAll(wo => wo.priority == WorldObstaclePriority.NORMAL);
            return availables[random.Next(0, availables.Count)];
        }

        return availables[random.Next(0, availables.Count)];
    }

	// Get a detail.
    public WorldDetailData randomDetail
    {
        get
        {
            WorldDetailPriority priorityResult = MathUtilities.GetDetailPriority();

            // Filter values
            List<WorldDetailData> availables = details.FindAll(wd => wd.priority == priorityResult);

            // If no detail has the drawn priority, the first detail is returned instead of a
            // random one.
            if (availables == null || availables.Count == 0)
            {
                return details[0];
            }

            return availables[random.Next(0, availables.Count)];
        }
    }

    public float randomDistanceBetweenMountains
    {
        get
        {
            // Uniform between min and max: with min 2, max 6 and NextDouble 0.5 the result is 4.
            float randomBetween =  (float)(random.NextDouble() * (maxDistanceBetweenMountains - minDistanceBetweenMountains)) + minDistanceBetweenMountains;
            
            return randomBetween;
        }
    }

    /// <summary>
    /// Gets a valid mountain with an specific height
    /// </summary>
    public WorldObstacleData RandomMountainObstacle(float maxHeight)
    {
        // Only mountains whose mesh is at most maxHeight tall qualify; if none do, any mountain is
        // picked regardless of height.
        List<WorldObstacleData> availables = mountainObstacles.FindAll(mo => mo.mesh.bounds.size.y <= maxHeight);

        if (availables != null && availables.Count > 0) {
            return availables[random.Next(0, availables.Count)];
        }

        return mountainObstacles[random.Next(0, mountainObstacles.Count)];
    }


    public bool createCreeper
    {
        get
        {
            // The curve value is a percentage and rn lies in [0, 100), so 30 gives a 30% chance, 0
            // or less never creates and 100 or more always does.
            float rn = (float)(random.NextDouble() * 100);
            float pro = this.creepersCurve.Evaluate(TerrainGenerator.instance.rowGenerationIndex);

            bool create = rn < pro;
            return create;
        }
    }

    public bool createDiamond {
        get {
        	// Same percentage roll as createCreeper, using the diamonds curve.
        	float rn = (float)(random.NextDouble() * 100);
            float pro = this.diamondsCurve.Evaluate(TerrainGenerator.instance.rowGenerationIndex);

            bool create = rn < pro;
            return create;
        }
    }

    public bool createQuestPickUp
    {
        get
        {
            // Same percentage roll, using the quest pickup curve.
            float rn = (float)(random.NextDouble() * 100);
            float pro = this.questPickUpCurve.Evaluate(TerrainGenerator.instance.rowGenerationIndex);

            bool create = rn < pro;
            return create;
        }
    }

    public void EnableDay() {
        WeatherController.instance.sideLight.color = this.sideColorLight_day;
        WeatherController.instance.frontLight.color = this.frontColorLight_day;
        this.diffuse_trans_material.color = this.detailsColor_day;

        // Shadows are only ever switched to Hard here; with the setting off, the light's current
        // shadow mode stays as it is.
        if (SettingsController.instance.shadows) {
            WeatherController.instance.sideLight.shadows = LightShadows.Hard;
        }
    }

    public void EnableNight()
    {
        // Night counterpart of EnableDay, with the same shadow handling.
        WeatherController.instance.sideLight.color = this.sideColorLight_night;
        WeatherController.instance.frontLight.color = this.frontColorLight_night;
        this.diffuse_trans_material.color = this.detailsColor_night;

        if (SettingsController.instance.shadows)
        {
            WeatherController.instance.sideLight.shadows = LightShadows.Hard;
        }
    }
}
