/*
 * Wraps a transponder-list identifier as a tuner type plus one value: an int orbital position for
 * DVB_S lists, or a string for the other types. It can be built from a string, which is parsed to
 * an int for DVB_S, or from an int. Reads go through accessors that return "" or -1 when the type
 * does not match.
 */
using System;
using BaseTypes;

namespace Providers.Satellite
{
    public class CTransponderListID
    {
        public ETunerTypes Type;
        /// <summary>
        /// Holds an int for satellite lists (orbital position) and the empty marker, and a string
        /// for every other type; each accessor casts according to Type, so the two must stay in
        /// step.
        /// </summary>
        private object Value;

        private string CableFileNameID
        {
            get
            {
                return (string)Value;
            }
        }

        public CTransponderListID(ETunerTypes type, string id)
        {
            Type = type;

            // DVB_S ids arrive as text and are parsed here, so "130" gives the same id as the int
            // constructor with 130.
            if (type == ETunerTypes.DVB_S)
                Value = Tools.MyStrings.SafeToInt(id);
            else
                Value = id;
        }

        /// <summary>
        /// Stores the int as given, whatever the type; Empty builds its marker through this
        /// constructor with UNKNOW and -1.
        /// </summary>
        public CTransponderListID(ETunerTypes type, int position)
        {
            Type = type;
            Value = position;
        }

        public bool IsSame(CTransponderListID v)
        {
            // Ids of different tuner types never match, even when their values are equal.
            if (v.Type != Type) return false;

            if (Value is int)
                return Value.Equals(v.Value);

            // Strings compare after lower-casing, so "Foo" and "foo" name the same list.
            return Tools.CfgString.ToLower((string)Value) == Tools.CfgString.ToLower((string)v.Value);
        }

        public int CompareTo(CTransponderListID v)
        {
            // A type mismatch gives -1 whichever side makes the call, so ordering only holds
            // within one tuner type.
            if (v.Type != Type) return -1;

            // Int values order by their difference, e.g. 130 against 192 gives -62.
            if (Value is int)
                return (int)Value - (int)v.Value;

            return Tools.CfgString.ToLower((string)Value).CompareTo(Tools.CfgString.ToLower((string)v.Value));
        }

        public string GetIDForTransponderListsBase()
        {
            switch (Type)
            {
                case ETunerTypes.DVB_S:
                    {
                        string s = ((int)Value).ToString();
                        // Positions are left-padded with zeros to four digits, e.g. 130 becomes
                        // "0130" and 5 becomes "0005"; longer values such as 19200 pass through
                        // unchanged.
                        if (s.Length > 4)
                            return s;

                        return "0000".Substring(0, 4 - s.Length) + s;
                    }
                default:
                    return (string)Value;
            }
        }

        public string GetShortName()
        {
            switch (Type)
            {
                case ETunerTypes.DVB_S:
                    {
                        string s = ((int)Value).ToString();
                        if (s.Length > 4)
                            return s;

                        return "0000".Substring(0, 4 - s.Length) + s;
                    }
                default:
                    return (string)Value;
            }
        }

        public string CableID
        {
            get
            {
                // Satellite, IPTV and unknown lists have no cable id, so they yield "".
                if (Type == ETunerTypes.DVB_S || Type == ETunerTypes.IPTV)
                    return "";

                if (Type == ETunerTypes.UNKNOW)
                    return "";

                return (string)Value;
            }
        }
        
        public string Url
        {
            get
            {
                if (Type != ETunerTypes.IPTV)
                    return "";

                return (string)Value;
            }
        }

        public int SatPosition
        {
            get
            {
                if (Type != ETunerTypes.DVB_S)
                    return -1;

                return (int)Value;
            }
        }
        public static CTransponderListID Empty
        {
            get
            {
                return new CTransponderListID(ETunerTypes.UNKNOW, -1);
            }
        }
        public bool IsEmpty()
        {
            switch (Type)
            {
                case ETunerTypes.DVB_S:
                    // A position of zero or below counts as empty, including the -1 that Empty
                    // stores.
                    return ((int)Value <= 0);
                case ETunerTypes.UNKNOW:
                    return true;
                case ETunerTypes.DVB_C:
                case ETunerTypes.ATSC:
                case ETunerTypes.IPTV:
                    return string.IsNullOrEmpty((string)Value);
            }
            
            // Tuner types not listed above always count as empty.
            return true;
        }
    } //class CTransponderListID
}
