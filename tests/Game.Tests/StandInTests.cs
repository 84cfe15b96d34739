/*
 * Checks that a stage loss is reported only after its delay, and that remote switches use default
 * data when the HTTP fetch fails.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>What the game relies on the engine stand-in for, through the game's own classes.</summary>
    public class StandInTests : Fresh
    {
        [Fact]
        public void StageLossIsReportedOnlyAfterItsInvokedDelay()
        {
            GameMain game = GameScene.Play("StageBallDrop");
            StageBallDrop stage = game.leftStageGO.GetComponent<StageBallDrop>();

            GameScene.CrashBall(game.leftStageGO);
            // After 0.4 seconds the loss is not yet reported, and by 0.6 seconds it is.
            Engine.Run(0.4f);
            Assert.False(stage.IsOver());
            Engine.Run(0.2f);
            Assert.True(stage.IsOver());
            Assert.True(game.resultPanel.activeSelf);
        }

        [Fact]
        public void RemoteSwitchesFallBackToTheDefaultDataWhenTheFetchFails()
        {
            bool failed = false;
            // The |= keeps the flag true once the failure message has been logged.
            Application.LogCallback seen = (text, stack, type) => failed |= text == "Http Get Fail";
            Application.logMessageReceived += seen;
            // SoundCtrl is only a component host for running the coroutine.
            new GameObject("Runner").AddComponent<SoundCtrl>().StartCoroutine(GarbageCtrl.Init());
            // Allows at most 1500 rounds of 10 ms real sleep plus a 1/30 s engine step, and stops
            // as soon as the failure is seen.
            for (int i = 0; i < 1500 && !failed; i++)
            {
                System.Threading.Thread.Sleep(10);
                Engine.Step(1f / 30);
            }
            // The handler is detached so it does not outlive this test.
            Application.logMessageReceived -= seen;

            Assert.True(failed);
            Assert.True(GarbageCtrl.IsOn("PayFlag"));
            Assert.False(GarbageCtrl.IsOn("VivoPayFlag"));
        }
    }
}
