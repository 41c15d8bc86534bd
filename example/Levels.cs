// The level data that the editor would export into the `scenes` bundle, made in code: stories 0
// to 20 with a level for each level button of a story block, and story 21 with the boss level.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Levels
{
    public const int StoryCount = 22;
    public const int LevelsPerStory = 5;
    public const int BossStory = 21;

    static readonly string[] bugTypes = { "Brown", "Armored", "Infected", "Stalker", "Turbo" };

    public static GameSceneObject Place(string prefab, float x, float y, float scale = 1f)
    {
        return new GameSceneObject
        {
            prefName = prefab, posX = x, posY = y, rotW = 1, scX = scale, scY = scale, scZ = scale,
            colorR = 1, colorG = 1, colorB = 1, colorA = 1
        };
    }

    public static GameSceneSettings[] All()
    {
        var levels = new List<GameSceneSettings>();
        for (int s = 0; s < BossStory; s++)
        {
            for (int l = 0; l < LevelsPerStory; l++) levels.Add(Standart(s, l));
        }
        levels.Add(Boss());
        return levels.ToArray();
    }

    static GameSceneSettings Basic(int story, int level, GameModeType mode, float time)
    {
        return new GameSceneSettings
        {
            storyId = story, levelId = level, gameMode = (int)mode, gameTime = time,
            cameraOrthoSize = 9.2f, cameraMinOrthoSize = 7f, cameraMaxOrthoSize = 9.2f, cameraZoomType = true, cameraZoomTime = time,
            levelImageId = level % 3 == 0 ? "picture_" + story + "_" + level : "", levelEndImageId = "",
            layerBackground = new[] { Place("Background", 0, 0) },
            layerShadow = new[] { Place("Shadow", 0, 0) },
            layerObstacles = new[] { Place("Rock", -3.5f, 6.5f) },
            layerBugs = new GameSceneObject[0],
            layerSpawners = new GameSceneObject[0],
        };
    }

    // Level 4 of each story is a spawner level; the others hold 3 or 4 bugs of the story's types,
    // with a hideaway on level 1 and a dangerous button on level 2.
    static GameSceneSettings Standart(int story, int level)
    {
        if (level == LevelsPerStory - 1)
        {
            var spawner = Basic(story, level, GameModeType.Spawner, 20);
            spawner.layerSpawners = new[] { Place("Spawner", -2, 3), Place("Spawner", 2, -3) };
            return spawner;
        }
        var settings = Basic(story, level, GameModeType.Standart, 100);
        int count = 3 + (story + level) % 2;
        settings.layerBugs = Enumerable.Range(0, count)
            .Select(i => Place(bugTypes[(story + i) % bugTypes.Length], -3 + 3 * (i % 3), 2 - 3 * (i / 3)))
            .ToArray();
        if (level == 1) settings.layerObstacles = settings.layerObstacles.Concat(new[] { Place("Hideaway", 0, -5) }).ToArray();
        if (level == 2) settings.layerObstacles = settings.layerObstacles.Concat(new[] { Place("ElectricButton", 3, -5) }).ToArray();
        return settings;
    }

    static GameSceneSettings Boss()
    {
        var boss = Basic(BossStory, 0, GameModeType.Boss, 100);
        boss.levelImageId = "picture_boss";
        boss.levelEndImageId = "picture_end";
        boss.layerObstacles = new[] { Place("Route", 0, 0) };
        boss.layerBugs = new[] { Place("Terminator", -4.5f, -1.5f) };
        boss.layerSpawners = Enumerable.Range(0, 3).Select(i => Place("SpawnerCharged" + i, SpawnerPosition(i).x, SpawnerPosition(i).y)).ToArray();
        return boss;
    }

    // The boss's route: dots 0 to 14 lead once round a ring of 12 places, and dots 15 to 26, which
    // the boss walks again and again, go round it once more. Each charged spawner stands inside the
    // ring by its place; a dot at that place is an attack dot aimed at it.
    public const int RouteDots = 27;
    const int RingPlaces = 12;
    static readonly int[] spawnerPlaces = { 4, 8, 12 };

    static int RingPlace(int dot) { return dot % RingPlaces + 1; }

    static Vector2 RingPoint(int place, float radius)
    {
        double angle = Math.PI - 2 * Math.PI * place / RingPlaces;
        return new Vector2(radius * (float)Math.Cos(angle), radius * (float)Math.Sin(angle));
    }

    public static Vector2 DotPosition(int dot) { return RingPoint(RingPlace(dot), 4.5f); }

    public static int DotSpawner(int dot) { return Array.IndexOf(spawnerPlaces, RingPlace(dot)); }

    public static Vector2 SpawnerPosition(int spawner) { return RingPoint(spawnerPlaces[spawner], 2.5f); }
}
