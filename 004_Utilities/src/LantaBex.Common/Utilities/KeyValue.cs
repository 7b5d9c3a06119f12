/*
 * A mutable pair holding a value and its index, of any two types; both can be reassigned after
 * construction.
 */
namespace LantaBex.Common.Utilities
{
    public class KeyValue<TValue, TIndex>
    {
        public TValue Value { get; set; }
        public TIndex Index { get; set; }

        public KeyValue(TValue value, TIndex index)
        {
            Value = value;
            Index = index;
        }
    }
}
