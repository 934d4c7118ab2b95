// Stand-in for EVP's VehicleController. The vehicle physics are not rebuilt: it only holds the
// inputs the control mediators write and the boost settings they read.
using UnityEngine;

namespace EVP {
    public class VehicleController : MonoBehaviour {
        public float steerInput;
        public float throttleInput;
        public float brakeInput;
        public float nosInput;
        public bool reverseMode;
        public float nosTankCapacity;
        public float nosRefillRate;
    }
}
