namespace Assets.Scripts.Config {
    public static class GameConfig {
        /// <summary>Tilt of a held pedal around its X axis, in degrees.</summary>
        public const float PedalAngle = 20f;
        /// <summary>Share of the way to the target tilt that the reverse pedal moves each frame.</summary>
        public const float PedalRotateSpeed = 0.2f;
        /// <summary>The steering wheel turns at most this many degrees either way.</summary>
        public const float SteerMaxAngle = 90f;
        /// <summary>Times 100, the degrees a frame that a released wheel turns back toward zero.</summary>
        public const float SteerRestoreSpeed = 0.05f;
    }
}
