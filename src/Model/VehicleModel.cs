using UnityEngine;

namespace Assets.Scripts.Model {
    public interface IVehicleModel {
        /// <summary>The player's car, with its Rigidbody and VehicleController.</summary>
        GameObject Vehicle { get; set; }
    }

    public class VehicleModel : IVehicleModel {
        public GameObject Vehicle { get; set; }
    }
}
