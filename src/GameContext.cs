/*
 * Sets up the game's context: mapBindings makes each model interface resolve to one shared
 * instance and pairs each of the four control views with its mediator. The context attaches that
 * mediator when the view registers.
 */
using Assets.Scripts.Model;
using Assets.Scripts.View.Game.Control;
using strange.extensions.context.impl;
using UnityEngine;

namespace Assets.Scripts {
    /// <summary>
    /// The game's context: the models as singletons, and each control view with its mediator.
    /// </summary>
    public class GameContext : MVCSContext {
        public GameContext(MonoBehaviour view) : base(view) {
        }

        protected override void mapBindings() {
            // As singletons, GameRoot.Start and every mediator injecting the same interface get
            // one object, so values GameRoot sets are seen by all.
            injectionBinder.Bind<IVehicleModel>().To<VehicleModel>().ToSingleton();
            injectionBinder.Bind<ISceneModel>().To<SceneModel>().ToSingleton();
            injectionBinder.Bind<IGameModel>().To<GameModel>().ToSingleton();
            injectionBinder.Bind<IPlayerModel>().To<PlayerModel>().ToSingleton();

            mediationBinder.Bind<BrakeView>().To<BrakeMediator>();
            mediationBinder.Bind<ReverseView>().To<ReverseMediator>();
            mediationBinder.Bind<NosView>().To<NosMediator>();
            mediationBinder.Bind<SteerView>().To<SteerMediator>();
        }
    }
}
