/*
 * Base for incidents: subclasses supply every field and the backing Parse object, and this class
 * only derives validity from two of them.
 */
using Parse;
using UnityEngine;

namespace GameData
{
    /// <summary>
    /// An incident, valid once it has text and a Parse object.
    /// </summary>
    public abstract class IncidentBase : IIncident
    {
        public abstract string text { get; set; }
        public abstract Vector2 coordinates { get; set; }
        public abstract Utils.Time clockTime { get; set; }
        public abstract string transportType { get; set; }
        public abstract string gameEvent { get; set; }
        public abstract MoneyValue money { get; set; }
        public abstract int health { get; set; }
        public abstract int dayAdjustedForDateLine { get; set; }
        public abstract ParseObject parseObject { get; }

        /// <summary>
        /// False when text is null or empty, or when no Parse object is set; the other fields play
        /// no part.
        /// </summary>
        public bool isValid => !string.IsNullOrEmpty(text) && parseObject != null;
    }
}
