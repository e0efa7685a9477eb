/*
 * Holds integer codes for the game modes. GAME_TYPE_DEFAULT keeps its zero default value.
 */
namespace Blendoku
{
    public class GameType
    {
        public static int GAME_TYPE_CLONE = 1;
        public static int GAME_TYPE_UNORDER = 2;
        public static int GAME_TYPE_CHAOS = 3;
        public static int GAME_TYPE_TRAP = 4;
        public static int GAME_TYPE_DEFAULT;
    }
}
