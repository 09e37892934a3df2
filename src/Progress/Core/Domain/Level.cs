/*
 * Holds the number of points one level of a stage takes; Stage sums these values to find level
 * boundaries.
 */
namespace Garvotor.Fenix.Progress.Core.Domain
{
    public class Level
    {
        public readonly int points;

        public Level(int points)
        {
            this.points = points;
        }
    }
}
