using System.Collections;
using System.Collections.Generic;

namespace Velbebex.GarraRio.SerialDecoding
{
    /// <summary>
    /// A packet that the table's trigger and filters test by field text, as the packet list does:
    /// a field matches a value when its text starts with it, ignoring case.
    /// </summary>
    internal abstract class FilterablePacket
    {
        protected abstract string GetFieldText(string dataPropertyName);

        public bool DoesMatchTriggerCondition(string field, string value)
        {
            return DoesMatchFilterCondition(field, new string[] { value });
        }

        public bool DoesMatchFilterCondition(string field, string[] values)
        {
            string content = GetFieldText(field);
            if (string.IsNullOrEmpty(content))
                return false;
            foreach (string value in values)
                if (content.ToLower().StartsWith(value.ToLower()))
                    return true;
            return false;
        }

        /// <summary>
        /// Every AND (or operator-less) condition must match and, if there are OR conditions, one of
        /// them; with no AND condition any one condition is enough.
        /// </summary>
        public bool DoesMatchFilterCondition(Dictionary<string, DictionaryEntry> filters)
        {
            bool anyAnd = false, anyOr = false, orMatched = false;
            foreach (KeyValuePair<string, DictionaryEntry> item in filters)
            {
                string op = item.Value.Key as string;
                bool matched = DoesMatchFilterCondition(item.Key, item.Value.Value as string[]);
                if (string.IsNullOrEmpty(op) || op == "AND")
                {
                    anyAnd = true;
                    if (!matched)
                        return false;
                }
                else
                {
                    anyOr = true;
                    orMatched |= matched;
                }
            }
            return anyAnd ? (!anyOr || orMatched) : orMatched;
        }
    }
}
