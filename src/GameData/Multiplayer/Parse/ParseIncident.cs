/*
 * Wraps a ParseObject as an IncidentBase by copying its fields into backing fields once, at
 * construction. Setting a property later changes only the copy, not the ParseObject, which is kept
 * so it can be saved again.
 */
using UnityEngine;
using Parse;
using Utils;

using Debug = UnityEngine.Debug;

namespace GameData.Multiplayer.Parse
{
    public class ParseIncident : IncidentBase
    {
        string _text;
        Vector2 _coordinates;
        Utils.Time _clockTime;
        string _transportType;
        string _gameEvent;
        MoneyValue _money;
        int _health;
        int _dayAdjustedForDateLine;
        ParseObject _parseObject;

        /// <summary>
        /// Factory over the private constructor; any exception the constructor throws passes to the
        /// caller.
        /// </summary>
        public static IIncident IncidentWithParseObject(ParseObject parseObject)
        {
            return new ParseIncident(parseObject);
        }

        public override string text {
            get { return _text; }
            set { _text = value; }
        } 
        public override Vector2 coordinates {
            get { return _coordinates; }
            set { _coordinates = value; }
        } 
        public override Utils.Time clockTime {
            get { return _clockTime; }
            set { _clockTime = value; }
        }

        public override string transportType {
            get { return _transportType; }
            set { _transportType = value; }
        }

        public override string gameEvent {
            get { return _gameEvent; }
            set { _gameEvent = value; }
        }
        public override MoneyValue money {
            get { return _money; }
            set { _money = value; }
        }

        public override int health 
        {
            get { return _health; }
            set { _health = value; }
        }

        public override int dayAdjustedForDateLine
        {
            get { return _dayAdjustedForDateLine; }
            set { _dayAdjustedForDateLine = value; }
        }

        public override ParseObject parseObject {
            get {
                return _parseObject;
            }
        }

        /// <summary>
        /// text, coordinates and clockTime are read with Get, so a missing key throws, and the
        /// incident conversion in MultiplayerDataProvider logs and skips that object. The other
        /// fields use TryGetValue and keep their defaults when absent: null strings and zero health
        /// and day.
        /// </summary>
        ParseIncident(ParseObject parseObject)
        {
            _text = parseObject.Get<string>("text");
			_coordinates = Maths.Vector2FromiOSString(parseObject.Get<string>("coordinates"));
            // The stored integer is whole minutes; for example, 90 becomes a time of 90 minutes.
            _clockTime = Utils.Time.ForMinutes(parseObject.Get<int>("clockTime"));
            
            parseObject.TryGetValue<string>("transportType", out _transportType);
            parseObject.TryGetValue<string>("gameEvent", out _gameEvent);

            int moneyInPence;
            // _money is set only when moneyInPence is present; otherwise it keeps its default
            // value.
            if (parseObject.TryGetValue<int>("moneyInPence", out moneyInPence)) {
                _money = MoneyValue.ForPence(moneyInPence);
            }

            parseObject.TryGetValue<int>("health", out _health);
            parseObject.TryGetValue<int>("dayAdjustedForDateLine", out _dayAdjustedForDateLine);

            // SaveUploader later adds version and playthrough fields to this same object and saves
            // it.
            _parseObject = parseObject;
        }
    }
}
