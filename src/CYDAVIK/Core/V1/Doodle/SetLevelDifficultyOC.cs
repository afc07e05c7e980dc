using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    /// <summary>
    /// The level's difficulty is set; drawing input is free again.
    /// </summary>
    public class SetLevelDifficultyOC : OutputCommand
    {
        public SetLevelDifficultyOC()
        {
        }

        public SetLevelDifficultyOC(PaintByExample.LevelDifficulty levelDifficulty)
        {
            this.levelDifficulty = levelDifficulty;
        }

        public PaintByExample.LevelDifficulty levelDifficulty { get; set; }
    }
}
