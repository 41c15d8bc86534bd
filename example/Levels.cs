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
        boss.layerBugs = new[] { Place("Terminator", DotPosition(RouteDots - 1).x, DotPosition(RouteDots - 1).y) };
        boss.layerSpawners = Enumerable.Range(0, 3).Select(i => Place("SpawnerCharged" + i, SpawnerPosition(i).x, SpawnerPosition(i).y)).ToArray();
        return boss;
    }

    // The boss's route, a racetrack of 16 dots walked clockwise, again and again: up the left side
    // (dots 0 to 3), over the top arc, down the right side and back under the bottom arc. The
    // charged spawners stand in a column inside it, each up and across from the attack dot aimed
    // at it (dots 0 to 2), so the boss's head, turned to a spawner, points the way the route goes
    // on: its stops and hits keep it 2 units off the spawners, and the track keeps it within about
    // 3.3 of the middle, inside the camera's box through a burst's shake.
    public const int RouteDots = 16;

    public static Vector2 DotPosition(int dot)
    {
        int side = dot / 4, step = dot % 4;
        if (side % 2 == 0) return new Vector2(side == 0 ? -3 : 3, side == 0 ? -4 + 2 * step : 4 - 2 * step);
        double angle = Math.PI * (side == 1 ? 1 - step / 4.0 : -step / 4.0);
        return new Vector2(3 * (float)Math.Cos(angle), (side == 1 ? 4 : -4) + 3 * (float)Math.Sin(angle));
    }

    public static int DotSpawner(int dot) { return dot < 3 ? dot : -1; }

    public static Vector2 SpawnerPosition(int spawner) { return new Vector2(-0.2f, -1 + 2.5f * spawner); }
}
