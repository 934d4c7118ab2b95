using Assets.Scripts.Enum;
using Assets.Scripts.Event;
using Assets.Scripts.Model;
using JetBrains.Annotations;
using strange.extensions.context.impl;
using UnityEngine;

namespace Assets.Scripts {
    /// <summary>
    /// The ContextView on the scene's root. It creates GameContext in Awake, so that the scene's
    /// views register in it, and starts the level in Start, once every Awake has run.
    /// </summary>
    public class GameRoot : ContextView {
        /// <summary>The player's car, with its Rigidbody and VehicleController.</summary>
        public GameObject Car;

        [UsedImplicitly]
        private void Awake() {
            context = new GameContext(this);
        }

        [UsedImplicitly]
        private void Start() {
            context.injectionBinder.GetInstance<IVehicleModel>().Vehicle = Car;
            context.injectionBinder.GetInstance<ISceneModel>().CarLoaded = true;
            context.injectionBinder.GetInstance<IGameModel>().State = GameState.Playing;
            context.dispatcher.Dispatch(GameEvent.StartLevel);
        }
    }
}
