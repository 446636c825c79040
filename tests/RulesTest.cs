/*
 * Unit checks on Controller scoring and the ObjectPool, made on bare objects after Engine.Reset,
 * with no scene loaded. They cover a total quest that counts up to OK! and stops writing its text,
 * scores ignored after game over, and the pool reusing a pooled object before making a new one.
 */
using UnityEngine;
using Xunit;

public class RulesTest {
    static Controller NewController () {
        StandIn.Engine.Reset();
        // The GameObject is named GameController but gets no tag, so it is reached through the
        // returned reference only.
        return new GameObject("GameController").AddComponent<Controller>();
    }

    static TextMesh NewText () => new GameObject("Text").AddComponent<TextMesh>();

    [Fact]
    public void TotalQuestCountsUpThenLatchesOkAndIsNeverWrittenAgain () {
        Controller controller = NewController();
        TextMesh text = NewText();
        controller.totalCarQuest.active = true;
        controller.totalCarQuest.num = 2;
        controller.totalCarQuest.id = 2;
        controller.scoreText = new[] { text };
        controller.AddScore(1);
        Assert.Equal("1/2", text.text);
        Assert.False(controller.completed2);
        controller.AddScore(1);
        Assert.Equal("OK!", text.text);
        Assert.True(controller.completed2 && controller.totalCarQuest.finished);
        text.text = "untouched";
        controller.AddScore(1);
        Assert.Equal("untouched", text.text);
    }

    [Fact]
    public void ScoreIsIgnoredAfterGameOver () {
        Controller controller = NewController();
        controller.gameOver = true;
        controller.AddScore(1);
        controller.AddScoreHuman(1);
        Assert.Equal(0, controller.score + controller.scoreHuman);
    }

    [Fact]
    public void PoolHandsBackAPooledObjectBeforeMakingANewOne () {
        StandIn.Engine.Reset();
        ObjectPool pool = new GameObject("Pool").AddComponent<ObjectPool>();
        pool.objectPrefabs = new[] { new GameObject("Sedan") };
        // The pool holds nothing yet, so asking with true gives null, while asking with false
        // below builds a new Sedan.
        Assert.Null(ObjectPool.instance.GetObjectForType("Sedan", true));
        GameObject car = ObjectPool.instance.GetObjectForType("Sedan", false);
        ObjectPool.instance.PoolObject(car);
        Assert.False(car.activeSelf);
        // The pooled car is handed back and active again; the next call with false still makes a
        // new object.
        Assert.Same(car, ObjectPool.instance.GetObjectForType("Sedan", true));
        Assert.True(car.activeSelf);
        Assert.NotSame(car, ObjectPool.instance.GetObjectForType("Sedan", false));
    }
}
