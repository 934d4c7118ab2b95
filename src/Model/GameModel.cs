/*
 * Holds the game's state, which GameRoot sets to Playing at level start.
 */
using Assets.Scripts.Enum;

namespace Assets.Scripts.Model {
    public interface IGameModel {
        GameState State { get; set; }
    }

    public class GameModel : IGameModel {
        public GameState State { get; set; }
    }
}
