/*
 * Shared base for journey descriptions: it uses the x coordinates of the start and destination
 * cities to decide whether a journey crosses the date line.
 */
using GameData;
using static Utils;

namespace GameResources.MapData
{
    public abstract class JourneyInfoBase
    {
        public abstract ICityInfo startCity { get; }
        public abstract ICityInfo destinationCity { get; }

        public bool crossesDateLine
        {
            get
            {
                float _startX = startCity.location.x;
                float _endX = destinationCity.location.x;
                // A crossing is reported when Maths.Wrap of the x difference, bounded by -0.5 and
                // 0.5, is positive while the raw difference is negative.
                float wrappedEndX = Maths.Wrap(_endX - _startX, -0.5f, 0.5f);
                float diff = _endX - _startX;
                if (wrappedEndX > 0.0f && diff < 0.0f)
                    return true;
                else
                    return false;
            }
        }
    }
}
