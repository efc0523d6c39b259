/*
 * Checks that Translator returns a phrase for the chosen language and throws KeyNotFoundException
 * for an unknown key. Also checks that PathFinder.buildPath bends a straight route around an
 * obstacle. Parallel runs are turned off for the assembly because the tests share static state
 * such as GameLoop and the manager singletons.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TranslationAndPathTests
{
    [Fact]
    public void PhraseFollowsTheLanguageAndAnUnknownKeyThrows()
    {
        var translator = new Translator();
        translator.ChangeLang(Translator.Lang.en);
        Assert.Equal("Credits", translator.GetPhrase("credits"));
        translator.ChangeLang(Translator.Lang.cs);
        Assert.Equal("Autoři", translator.GetPhrase("credits"));
        Assert.Throws<KeyNotFoundException>(() => translator.GetPhrase("no such phrase"));
    }

    [Fact]
    public void PathGoesAroundAnObstacleOnTheStraightLine()
    {
        GameLoop.Reset();
        var airport = new GameObject("Airport").AddComponent<AirportManager>();
        var obstacle = new GameObject("Obstacle").AddComponent<Obstacle>();
        // The straight line from the origin to (10, 0, 4) passes through (5, 0, 2). That point is
        // half a unit from this centre and well inside radius 2, so a detour node is needed.
        obstacle.radius = 2f;
        obstacle.transform.position = new Vector3(5f, 0f, 2.5f);
        airport.obstaclesList = new List<Obstacle> { obstacle };

        var path = PathFinder.buildPath(Vector3.zero, new Node(new Vector3(10f, 0f, 4f)));

        Assert.Equal(3, path.Count);
        Assert.Equal(Vector3.zero, path[0].pos);
        Assert.True(Vector3.Distance(path[1].pos, obstacle.transform.position) >= 2f - 1e-4f);
        Assert.True(path[1].pos.z < 2f);
        Assert.Equal(new Vector3(10f, 0f, 4f), path[2].pos);
        Assert.Same(path[1], path[0].next);
        Assert.Same(path[2], path[1].next);
    }
}
