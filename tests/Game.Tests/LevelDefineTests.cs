/*
 * Checks that level-mode level 1 loads from the level file the game ships, with a stage component
 * on both sides and a positive round time.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LevelDefineTests : Fresh
    {
        [Fact]
        public void LevelModeLevelReadsTheShippedFileAndLoadsBothStages()
        {
            LevelInfo info = LevelDefine.LoadLevelInfo_LevelMode(1);

            Assert.Equal(70, LevelDefine.levelModeLevelCount);
            Assert.NotNull(info.leftType.GetComponent<IStage>());
            Assert.NotNull(info.rightType.GetComponent<IStage>());
            Assert.True(info.time > 0);
        }
    }
}
