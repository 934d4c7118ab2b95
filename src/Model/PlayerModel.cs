/*
 * An empty player model, bound as a singleton in GameContext.
 */
namespace Assets.Scripts.Model {
    public interface IPlayerModel {
    }

    public class PlayerModel : IPlayerModel {
    }
}
