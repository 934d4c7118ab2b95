/*
 * Holds whether the car is loaded; GameRoot sets it at level start.
 */
namespace Assets.Scripts.Model {
    public interface ISceneModel {
        bool CarLoaded { get; set; }
    }

    public class SceneModel : ISceneModel {
        public bool CarLoaded { get; set; }
    }
}
