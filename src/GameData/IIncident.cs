using Parse;
using UnityEngine;

namespace GameData
{
    /// <summary>
    /// Something that happened to a player at a place and a clock time, kept on the server as a
    /// Parse object.
    /// </summary>
    public interface IIncident
    {
        string text { get; set; }
        Vector2 coordinates { get; set; }
        Utils.Time clockTime { get; set; }
        string transportType { get; set; }
        string gameEvent { get; set; }
        MoneyValue money { get; set; }
        int health { get; set; }
        int dayAdjustedForDateLine { get; set; }
        ParseObject parseObject { get; }
        bool isValid { get; }
    }
}
