/*
 * Describes what a trigger watches and compares sources by value. SourceLutEntry pairs a channel
 * with the state it must have.
 */
namespace Velbebex.Common.Dal
{
    /// <summary>
    /// What the trigger watches: one channel by index (-1 for none) or an expression over several.
    /// </summary>
    public class TriggerSource
    {
        private readonly int channel;
        private readonly string expression;

        public TriggerSource(int channel)
        {
            this.channel = channel;
        }

        public TriggerSource(string expression)
        {
            // An expression source has channel -1, so Channel and Index are -1 for it.
            this.channel = -1;
            this.expression = expression;
        }

        public bool IsEnabled
        {
            // TriggerSource(-1) and an empty expression are both disabled; the empty expression
            // still counts as not single-channel.
            get { return channel >= 0 || !string.IsNullOrEmpty(expression); }
        }

        public bool IsSingleChannel
        {
            // Only the channel constructor leaves the expression null.
            get { return expression == null; }
        }

        public int Channel
        {
            get { return channel; }
        }

        public int Index
        {
            get { return channel; }
        }

        public string Expression
        {
            get { return expression; }
        }

        public override bool Equals(object obj)
        {
            TriggerSource other = obj as TriggerSource;
            // Equal means the same channel and the same expression text, compared ordinally; an
            // object of another type is never equal.
            return !ReferenceEquals(other, null) && other.channel == channel && other.expression == expression;
        }

        public override int GetHashCode()
        {
            // Equal sources share both fields, so they hash alike, as dictionaries and sets need.
            return channel ^ (expression == null ? 0 : expression.GetHashCode());
        }

        public static bool operator ==(TriggerSource left, TriggerSource right)
        {
            // Two nulls are equal; null against a source is not.
            return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
        }

        public static bool operator !=(TriggerSource left, TriggerSource right)
        {
            return !(left == right);
        }
    }

    /// <summary>
    /// One way of meeting a trigger source: the channel and whether it must be true.
    /// </summary>
    public class SourceLutEntry
    {
        private readonly int channel;
        private readonly bool state;

        public SourceLutEntry(int channel, bool state)
        {
            this.channel = channel;
            this.state = state;
        }

        public int Channel
        {
            get { return channel; }
        }

        public bool State
        {
            get { return state; }
        }
    }
}
