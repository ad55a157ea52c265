using System;

namespace Utils
{
    /// <summary>
    /// A time on the game's clock, in minutes; times order by their minutes.
    /// </summary>
    public struct Time : IComparable<Time>, IComparable
    {
        private Time(float minutes)
        {
            this.minutes = minutes;
        }

        public float minutes { get; }

        public static Time ForMinutes(float minutes)
        {
            return new Time(minutes);
        }

        public int CompareTo(Time other) => minutes.CompareTo(other.minutes);
        public int CompareTo(object other) => CompareTo((Time)other);
    }
}
