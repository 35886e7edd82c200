/*
 * Time rules of the game configuration. The time limit multiplier defaults to 3 and the continue
 * time increase defaults to 10; timeout behaviour and time flow keep their enum defaults.
 */
namespace ParkingGame.GameConfiguration
{
    public class TimeSettings
    {
        public TimeSettings()
        {
            TimeLimitMultiplier = 3f;
            ContinueTimeIncrease = 10f;
        }
        
        public TimeoutBehaviour TimeoutBehaviour { get; set; }
        
        public TimeFlow TimeFlow { get; set; }
        
        public float TimeLimitMultiplier { get; set; }
        
        public float ContinueTimeIncrease { get; set; }
    }
}
