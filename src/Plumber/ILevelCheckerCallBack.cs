using System.Collections.Generic;

namespace Plumber
{
    /// <summary>
    /// What a LevelChecker reports to the game.
    /// </summary>
    public interface ILevelCheckerCallBack
    {
        void OnLevelCompleted();

        void OnLevelCheckFailure(ECheckResult e, string msg, List<PipeComponent> failurePipes);

        void OnLevelDataError(string msg);

        /// <summary>
        /// A colour rebuild found water in a pipe that had none.
        /// </summary>
        void OnConnectedNewPipe();
    }
}
